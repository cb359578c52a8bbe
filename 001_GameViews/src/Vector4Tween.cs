/*
 * Tweens a Vector4 through TypeTween<Vector4>, supplying the blend and per-step delta; completion
 * and interruption run the base handling first, then raise this class's own event when it has
 * subscribers.
 */
using UnityEngine;

public class Vector4Tween : TypeTween<Vector4>
{
	#region Constructors

	public Vector4Tween() { }


	public Vector4Tween( Vector4 myStartValue ) : base( myStartValue ) { }


	public Vector4Tween( Vector4 myStartValue, Vector4 myTargetValue, float myLength ) : base( myStartValue, myTargetValue, myLength ) { }


	public Vector4Tween( Vector4 myStartValue, Vector4 myTargetValue, float myLength, AnimationCurve myLerpCurve ) :
		base( myStartValue, myTargetValue, myLength, myLerpCurve ) { }

	#endregion

	#region Event Handlers

	public event OnInterruptEvent OnInterrupt;

	public event OnCompleteEvent OnComplete;

	#endregion

	/// <summary>
	/// Blends the tween's startValue and targetValue fields by the eased fraction, which
	/// Vector4.Lerp clamps to 0..1, so going from (0,0,0,0) to (4,4,8,8) at 0.5 gives (2,2,4,4).
	/// </summary>
	protected override Vector4 Lerp( Vector4 myLastTarget, Vector4 myTarget, float lerp )
	{
		return Vector4.Lerp( startValue, targetValue, easingCurve.Evaluate( lerp ) );
	}


	protected override void SetDeltaValue( Vector4 myLastValue, Vector4 myCurrentValue )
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
