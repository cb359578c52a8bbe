using UnityEngine;

/// <summary>
/// Keeps its camera's view at a fixed width to height ratio, centred with bars at the sides or the
/// top and bottom; pixelRect is the area it draws to.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraAspectRatioControl : MonoBehaviour
{
    public float targetAspectRatio = 16.0f / 9.0f;

    public Rect pixelRect
    {
        get
        {
            float screenWidth = Screen.width;
            float screenHeight = Screen.height;
            float width = Mathf.Min(screenWidth, screenHeight * targetAspectRatio);
            float height = Mathf.Min(screenHeight, screenWidth / targetAspectRatio);
            return new Rect((screenWidth - width) * 0.5f, (screenHeight - height) * 0.5f, width, height);
        }
    }

    void OnPreRender()
    {
        GetComponent<Camera>().pixelRect = pixelRect;
    }
}
