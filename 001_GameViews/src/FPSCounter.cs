using UnityEngine;

/// <summary>
/// Shows the frames per second, averaged over each half second, in the corner of the screen.
/// </summary>
public class FPSCounter : MonoBehaviour
{
    public float updateInterval = 0.5f;

    float _elapsed;
    int _frames;
    float _fps;

    void Update()
    {
        _elapsed += Time.unscaledDeltaTime;
        _frames++;
        if (_elapsed >= updateInterval)
        {
            _fps = _frames / _elapsed;
            _elapsed = 0f;
            _frames = 0;
        }
    }

    void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 100, 20), "FPS: " + _fps.ToString("0.0"));
    }
}
