/*
 * Tweens a Color through TypeTween<Color>, supplying the blend and per-step delta; on completion
 * or interruption the base handling runs first, then this class's own event fires if anyone
 * subscribed.
 */
#region Using Directives

using UnityEngine;

#endregion

public class ColorTween : TypeTween<Color>
{
	#region Constructors

	public ColorTween() { }


	public ColorTween( Color myStartValue ) : base( myStartValue ) { }


	public ColorTween( Color myStartValue, Color myTargetValue, float myLength ) : base( myStartValue, myTargetValue, myLength ) { }


	public ColorTween( Color myStartValue, Color myTargetValue, float myLength, AnimationCurve myLerpCurve ) :
		base( myStartValue, myTargetValue, myLength, myLerpCurve ) { }

	#endregion

	#region Event Handlers

	public event OnInterruptEvent OnInterrupt;

	public event OnCompleteEvent OnComplete;

	#endregion

	/// <summary>
	/// Eases the fraction through easingCurve, then Color.Lerp clamps it to 0..1, so a curve value
	/// of 0.25 from black to white gives grey 0.25.
	/// </summary>
	protected override Color Lerp( Color myLastTarget, Color myTarget, float myLerp )
	{
		return Color.Lerp( myLastTarget, myTarget, easingCurve.Evaluate( myLerp ) );
	}


	protected override void SetDeltaValue( Color myLastValue, Color myCurrentValue )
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
