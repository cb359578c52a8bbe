/*
 * Drives an Animator trigger from whether animations have finished, on one layer or, with index
 * -1, on all layers, checking every frame.
 */
using UnityEngine;

public class AnimatorUpdateAnimFinished : MonoBehaviour
{
    public string isAnimFinishedParameterName = "AnimFinished";

	public const int kAllLayersIndex = -1;

    [Tooltip ("The index of the animator layer we are interested in or -1 to test all layers.")]
    public int layerIndex = kAllLayersIndex;

    void Awake()
    {
        _animator = GetComponent<Animator> ();
        // Hashed once here, so changing the parameter name after Awake has no effect.
        _allAnimsFinishedParameterNameHash = Animator.StringToHash (isAnimFinishedParameterName);
    }

    void Update()
    {
        bool triggered = false;
        if (layerIndex == kAllLayersIndex) {
            triggered = _animator.AreAllAnimationsFinishedOnAllLayers ();
        } else {
            triggered = _animator.AreAllAnimationsFinishedOnLayer (layerIndex);
        }
        // Resetting on the other frames keeps the trigger from staying set and firing on a later
        // frame.
        if (triggered) {
            _animator.SetTrigger (_allAnimsFinishedParameterNameHash);
        } else {
            _animator.ResetTrigger (_allAnimsFinishedParameterNameHash);
        }
    }

    Animator _animator;
    int _allAnimsFinishedParameterNameHash;
}
