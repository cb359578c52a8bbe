using System;
using UnityEngine;

/// <summary>
/// A UI element whose layout changes can be animated: Animate applies the new layout, then moves
/// the element there from where it was over the given time.
/// </summary>
public class AnimatableRect : MonoBehaviour
{
    Vector2 _fromPosition, _toPosition, _fromSize, _toSize;
    float _duration, _elapsed;

    public RectTransform rectTransform
    {
        get { return transform as RectTransform; }
    }

    public bool animating { get; private set; }

    /// <summary>
    /// applyLayout sets the element's target position and size; a duration of zero or less leaves
    /// it there at once.
    /// </summary>
    public void Animate(float duration, Action applyLayout)
    {
        RectTransform rect = rectTransform;
        Vector2 fromPosition = rect.anchoredPosition;
        Vector2 fromSize = rect.sizeDelta;
        applyLayout();
        if (duration <= 0.0f)
            return;

        _fromPosition = fromPosition;
        _fromSize = fromSize;
        _toPosition = rect.anchoredPosition;
        _toSize = rect.sizeDelta;
        rect.anchoredPosition = fromPosition;
        rect.sizeDelta = fromSize;
        _duration = duration;
        _elapsed = 0.0f;
        animating = true;
    }

    void Update()
    {
        if (!animating)
            return;

        _elapsed += Time.deltaTime;
        float progress = Mathf.Clamp01(_elapsed / _duration);
        RectTransform rect = rectTransform;
        rect.anchoredPosition = Vector2.Lerp(_fromPosition, _toPosition, progress);
        rect.sizeDelta = Vector2.Lerp(_fromSize, _toSize, progress);
        animating = progress < 1.0f;
    }
}
