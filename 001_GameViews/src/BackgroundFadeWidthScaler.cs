using UnityEngine;
using UnityEngine.UI;

/// dumb behaviour to fit image to width with some leeway. HACK
public class BackgroundFadeWidthScaler : MonoBehaviour 
{
    private Image _image;

    void Awake ()
    {
        _image = GetComponent<Image>();
    }

    void Update ()
    {
       var canvasRect = _image.canvas.pixelRect;
       // Every frame the width becomes 120% of the canvas pixel width while the height is kept;
       // 1920 gives 2304.
       _image.rectTransform.sizeDelta = new Vector2(canvasRect.width * 1.2f, _image.rectTransform.sizeDelta.y);
    }
}
