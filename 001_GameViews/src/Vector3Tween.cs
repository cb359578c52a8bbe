/*
 * Tweens a Vector3 through TypeTween<Vector3>, supplying the blend and per-step delta; completion
 * and interruption run the base handling first, then raise this class's own event when it has
 * subscribers.
 */
using UnityEngine;

public class Vector3Tween : TypeTween<Vector3>
{
	#region Constructors

	public Vector3Tween() { }


	public Vector3Tween( Vector3 myStartValue ) : base( myStartValue ) { }


	public Vector3Tween( Vector3 myStartValue, Vector3 myTargetValue, float myLength ) : base( myStartValue, myTargetValue, myLength ){ }


	public Vector3Tween( Vector3 myStartValue, Vector3 myTargetValue, float myLength, AnimationCurve myLerpCurve ) :
		base( myStartValue, myTargetValue, myLength, myLerpCurve ) { }

	#endregion

	#region Event Handlers

	public event OnInterruptEvent OnInterrupt;

	public event OnCompleteEvent OnComplete;

	#endregion

	/// <summary>
	/// Blends the tween's startValue and targetValue fields by the eased fraction, which
	/// Vector3.Lerp clamps to 0..1, so going from (0,0,0) to (2,4,6) at 0.25 gives (0.5,1,1.5).
	/// </summary>
	protected override Vector3 Lerp( Vector3 myLastTarget, Vector3 myTarget, float lerp )
	{
		return Vector3.Lerp( startValue, targetValue, easingCurve.Evaluate( lerp ) );
	}


	protected override void SetDeltaValue( Vector3 myLastValue, Vector3 myCurrentValue )
	{
		deltaValue = myCurrentValue - myLastValue;
	}


	public override void TweenComplete()
	{
		base.TweenComplete();
		if ( OnComplete != null )
			OnComplete();
	}


	public override void Interrupt()
	{
		base.Interrupt();
		if ( OnInterrupt != null )
			OnInterrupt();
	}
}
