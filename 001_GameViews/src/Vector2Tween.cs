/*
 * Tweens a Vector2 through TypeTween<Vector2>, supplying the blend and per-step delta; completion
 * and interruption run the base handling first, then raise this class's own event when it has
 * subscribers.
 */
using UnityEngine;

public class Vector2Tween : TypeTween<Vector2>
{
	#region Constructors

	public Vector2Tween() { }


	public Vector2Tween( Vector2 myStartValue ) : base( myStartValue ) { }


	public Vector2Tween( Vector2 myStartValue, Vector2 myTargetValue, float myLength ) : base( myStartValue, myTargetValue, myLength ) { }


	public Vector2Tween( Vector2 myStartValue, Vector2 myTargetValue, float myLength, AnimationCurve myLerpCurve ) :
		base( myStartValue, myTargetValue, myLength, myLerpCurve ) { }

	#endregion

	#region Event Handlers

	public event OnInterruptEvent OnInterrupt;

	public event OnCompleteEvent OnComplete;

	#endregion

	/// <summary>
	/// Blends the tween's startValue and targetValue fields by the eased fraction, which
	/// Vector2.Lerp clamps to 0..1, so going from (0,0) to (10,4) at 0.5 gives (5,2).
	/// </summary>
	protected override Vector2 Lerp( Vector2 myLastTarget, Vector2 myTarget, float lerp )
	{
		return Vector2.Lerp( startValue, targetValue, easingCurve.Evaluate( lerp ) );
	}


	protected override void SetDeltaValue( Vector2 myLastValue, Vector2 myCurrentValue )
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
