using UnityEngine;

/// <summary>
/// Extension methods on Animator.
/// </summary>
public static class AnimatorX
{
    /// <summary>
    /// True when the layer's current state has played through (and no transition is under way).
    /// </summary>
    public static bool AreAllAnimationsFinishedOnLayer(this Animator animator, int layerIndex)
    {
        return !animator.IsInTransition(layerIndex) && animator.GetCurrentAnimatorStateInfo(layerIndex).normalizedTime >= 1.0f;
    }

    public static bool AreAllAnimationsFinishedOnAllLayers(this Animator animator)
    {
        for (int layerIndex = 0; layerIndex < animator.layerCount; ++layerIndex)
        {
            if (!animator.AreAllAnimationsFinishedOnLayer(layerIndex))
                return false;
        }
        return true;
    }
}
