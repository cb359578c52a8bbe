/*
 * Shortcuts for parenting, for reading and resizing RectTransforms, and for finding a UI rect in
 * screen pixels. SetWidth and SetHeight each keep the other dimension and go through SetSize.
 * SetSize changes sizeDelta by the difference between the wanted size and the current rect size,
 * so it works whatever the anchors are.
 */
using UnityEngine;

/// <summary>
/// Extension methods on Transform and RectTransform.
/// </summary>
public static class TransformX
{
    /// <summary>Moves the transform under parent, keeping its local position, rotation and scale.</summary>
    public static void SetParentKeepingLocalTransform(this Transform transform, Transform parent)
    {
        // Passing false keeps the local values, so the world position can change under a different
        // parent.
        transform.SetParent(parent, false);
    }

    public static RectTransform RectTransform(this Transform transform)
    {
        // Null when the transform is not a RectTransform.
        return transform as RectTransform;
    }

    public static float GetWidth(this RectTransform rectTransform)
    {
        return rectTransform.rect.width;
    }

    public static float GetHeight(this RectTransform rectTransform)
    {
        return rectTransform.rect.height;
    }

    public static Vector2 GetSize(this RectTransform rectTransform)
    {
        return rectTransform.rect.size;
    }

    /// <summary>Whatever the anchors, the rect ends up this wide.</summary>
    public static void SetWidth(this RectTransform rectTransform, float width)
    {
        rectTransform.SetSize(new Vector2(width, rectTransform.rect.height));
    }

    public static void SetHeight(this RectTransform rectTransform, float height)
    {
        rectTransform.SetSize(new Vector2(rectTransform.rect.width, height));
    }

    public static void SetSize(this RectTransform rectTransform, Vector2 size)
    {
        // Rect size is the anchor span plus sizeDelta, so adding the difference lands on the
        // wanted size: width 100 wanted as 150 adds 50.
        rectTransform.sizeDelta += size - rectTransform.rect.size;
    }

    /// <summary>The rect in screen pixels.</summary>
    public static Rect GetScreenRect(this RectTransform rectTransform)
    {
        Rect rect = rectTransform.rect;
        // Corners go from local rect space to world space.
        Vector3 min = rectTransform.TransformPoint(rect.min);
        Vector3 max = rectTransform.TransformPoint(rect.max);

        Canvas canvas = rectTransform.GetComponentInParent<Canvas>();
        // Overlay canvases, and ones with no camera, use the world points as they are; the others
        // are projected through the canvas camera.
        if (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay && canvas.worldCamera != null)
        {
            min = canvas.worldCamera.WorldToScreenPoint(min);
            max = canvas.worldCamera.WorldToScreenPoint(max);
        }
        // Min and max are taken again because rotation or flipping can swap the corners; z is
        // dropped.
        return Rect.MinMaxRect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Max(min.x, max.x), Mathf.Max(min.y, max.y));
    }
}
