using UnityEngine;

/// <summary>
/// Keeps this view's RectTransform at the size a subclass calculates, every frame.
/// </summary>
public abstract class ViewAutoResizerBase : MonoBehaviour
{
    RectTransform _rectTransform;

    protected virtual void Awake()
    {
        _rectTransform = transform as RectTransform;
    }

    protected abstract Vector2 CalculateDesiredSize();

    protected virtual void LateUpdate()
    {
        Vector2 desiredSize = CalculateDesiredSize();
        if (_rectTransform.GetSize() != desiredSize)
            _rectTransform.SetSize(desiredSize);
    }
}
