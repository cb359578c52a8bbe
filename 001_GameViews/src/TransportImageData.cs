using UnityEngine;

/// <summary>
/// Placement of a transport picture, kept as an asset in the "Transport Placements" resource
/// folder; the same shape as LandmarkImageData.
/// </summary>
public class TransportImageData : ScriptableObject {
    public Sprite sprite;
    /// <summary>
    /// Measured in pixels from the default position.
    /// </summary>
    public Vector2 offset = Vector2.zero;
    public float scale = 1f;
}
