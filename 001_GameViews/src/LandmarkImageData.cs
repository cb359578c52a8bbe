/// <summary>
/// LandmarkImageData.cs
/// 
/// This class is a Unity ScriptableObject, which is to say that instances of the class are effectively
/// static data which can be placed as an asset into the project Assets folder.
/// </summary>

using UnityEngine;


public class LandmarkImageData : ScriptableObject {
    public Sprite sprite;   // The image itself
    /// <summary>
    /// Measured in pixels; CityLandmarkImage scales it into local units before use.
    /// </summary>
    public Vector2 offset = Vector2.zero;   // Offset in pixels from a default planar position
    /// <summary>
    /// Applied uniformly on all three axes.
    /// </summary>
    public float scale = 1f;            // Base scale of the image
    public override string ToString()
    {
        return string.Format("Name: {0}, Sprite: {1}, Scale: {2}, Offset: {3}", name, sprite, scale, offset);
    }
}
