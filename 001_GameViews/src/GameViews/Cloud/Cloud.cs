/*
 * Draws one cloud sprite that drifts right to left across its parent rect over a life of 20 units,
 * which drain at driftSpeed per second. Each view update derives the cloud's position, rotation
 * and scale from its progress. Time eases to zero while the settings view is shown. driftSpeed
 * also reshapes the stacking height, rotation and scale through _driftingEase. Alpha combines a
 * fade over the first and last quarter of life with a show/hide fade, and when life runs out the
 * cloud hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;
using GameViews.Globe;

namespace GameViews.Cloud
{
public class Cloud : ShowHideViewBase
{
	const float kTotalLifeLength = 20;

	const float kStartXNorm = 1.1f;
	RectTransform _parentRectTransform;
	RectTransform _rectTransform;
	Image _image;
	public float driftSpeed = 1f;

	float _lifeRemaining = kTotalLifeLength;
	/// <summary>
	/// Fixed per instance by field initializers, so each cloud keeps its own vertical jitter and
	/// size for its whole life.
	/// </summary>
	float _yNorm = Utils.Random.RandomFloat();
	float _xNorm = kStartXNorm; 
	float _baseScale = 0.7f * Utils.Random.RandomFloat (1.2f, 1.5f);
	float kCloudScale = 3.5f;
	
	public Sprite sprite
	{
		get { return _image.sprite; }
		set { _image.sprite = value; }
	}
	/// <summary>
	/// Progress is 0 at full life and 1 when life is exhausted; for example, setting 0.25 leaves 15
	/// of 20 remaining.
	/// </summary>
	public float progress
	{
		get { return 1f - _lifeRemaining / kTotalLifeLength; }
		set { _lifeRemaining = (1f - value) * kTotalLifeLength;}
	}
	/// <summary>
	/// UpdateWithTime(0) applies the new position and alpha without advancing time.
	/// </summary>
	public void Reset(float resetProgress)
	{
		_image.enabled = true;
		this.progress = resetProgress;
		UpdateWithTime(0f);
	}
	
	float _driftingEase = 1f;
	const float kFadeSpeed = 4f;
	
	float _pauseTimeMultiplier = 1f;
	float _shownFade = 0f;
	
	public override float GetShownAlpha ()
	{
		return _shownFade;
	}
	
	void Awake()
	{
		_rectTransform = GetComponent<RectTransform>();
		_image = GetComponent<Image>();
	}

	void Start()
	{
		GameObject parentGameObject = gameObject.GetParent();
		_parentRectTransform = parentGameObject.GetComponent<RectTransform>();

		UpdateWithTime(0f);
	}

	protected override void OnViewUpdate ()
	{
		UpdateWithTime(Time.deltaTime);
	}

	void UpdateWithTime(float t)
	{
		bool isPaused = settingsView.isShown;
		// The multiplier moves at 2 per second, so drift eases to a halt over about half a second
		// while settings are shown. All later steps use the scaled t, so they freeze too.
		_pauseTimeMultiplier = Utils.Maths.MoveTowards(_pauseTimeMultiplier, isPaused ? 0f : 1f, 2f*t);
		t *= _pauseTimeMultiplier;
		
		float driftSpeedRange = 0.1f;
		// A driftSpeed of 0 to 0.1 maps to a target of 0 to 1, so 0.05 gives 0.5 and anything at
		// or above 0.1 gives 1.
		float targetEase = Mathf.Clamp01(Utils.Maths.ConvertBetweenRanges(driftSpeed, 0, driftSpeedRange, 0, 1));
		_driftingEase = Utils.Maths.MoveTowards(_driftingEase, targetEase, 0.5f * t);

		float easedDriftingEase = Utils.Maths.Ease(_driftingEase);

		_lifeRemaining = Mathf.Max(0, _lifeRemaining - driftSpeed * t);

		float progress = this.progress;
		progress = Mathf.Clamp01(progress);
		float tLinearNorm = progress;
		float tEasedNorm = Utils.Maths.EaseOut(progress);

		const float kSpawnSkipNorm = 0.25f;

		float fadeIn = 1f;
		// Example: progress 0.9 gives (1 - 0.9) / 0.25 = 0.4, progress 0.1 gives 0.4, and the
		// middle half stays at full alpha.
		if (tLinearNorm > 1f - kSpawnSkipNorm)
		{
			fadeIn = (1f - tLinearNorm) / kSpawnSkipNorm;
		}
		else if (tLinearNorm < kSpawnSkipNorm)
		{
			fadeIn = tLinearNorm / kSpawnSkipNorm;
		}

		_shownFade = Utils.Maths.MoveTowards(_shownFade, this.isShown ? 1f : 0f, kFadeSpeed*t);

		Color imageColor = _image.color;
		imageColor.a = Utils.Maths.Ease(fadeIn * _shownFade);
		_image.enabled = this.isVisible;
		_image.color = imageColor;

		float linearEasingMixer = 0.5f;
		float tPositionNorm = Mathf.Lerp(tLinearNorm, tEasedNorm, linearEasingMixer);

		// x runs from 1.1 at birth to -0.1 at the end, so the cloud starts and ends just outside
		// the parent's right and left edges.
		_xNorm = kStartXNorm - 1.2f *tPositionNorm;

		float xNorm = _xNorm;

		float slowXNorm = Mathf.Lerp(0.5f, 0.7f, easedDriftingEase);
		float xNormDelta = Mathf.Abs(xNorm - slowXNorm);
		xNormDelta = Mathf.Clamp01(xNormDelta);

		const float yNormOffset = 0.1f;
		float yBase = Mathf.Lerp(0.1f, -0.5f, easedDriftingEase);

		float pullInX = Utils.Maths.EaseIn(xNormDelta);
		const float stackingScale = 0.4f;
		float stackingOffset = Mathf.Lerp(yBase * stackingScale, Mathf.Lerp(0.7f, 0.8f, easedDriftingEase) * stackingScale, pullInX);

		float yRandomOffset = Mathf.Lerp(-0.5f*yNormOffset, 0.5f*yNormOffset, _yNorm);

		float yNorm = stackingOffset + yRandomOffset;

		Rect parentRect = _parentRectTransform.rect;
		float x = Utils.Maths.Lerp(parentRect.min.x, parentRect.max.x, xNorm);
		float y = Utils.Maths.Lerp(parentRect.min.y, parentRect.max.y, yNorm);

		_rectTransform.anchoredPosition = new Vector2(x, y);

		const float kTotalAngle = 1f;
		// The angle runs in radians from -0.75 at birth to 0.25 at the end and is converted to
		// degrees below.
		float angle = -(kTotalAngle*3/4f - tLinearNorm*kTotalAngle);

		_rectTransform.localRotation = Quaternion.AngleAxis(Mathf.Rad2Deg * angle, Vector3.forward);

		float slowRotSpeed = Mathf.Lerp(1f, 1.8f, easedDriftingEase);
		float fastRotSpeed = Mathf.Lerp(0.8f, 0.5f, easedDriftingEase);
		
		float rotSpeed = Mathf.Lerp(slowRotSpeed, fastRotSpeed, Utils.Maths.EaseOut(tLinearNorm));

		float scale = rotSpeed * _baseScale * kCloudScale;
		
		_rectTransform.localScale = new Vector3(scale, scale, scale);

		// Once life is spent the cloud marks itself hidden and turns its image off; Reset turns
		// the image back on.
		if (_lifeRemaining <= 0)
		{
			isShown = false;
			_image.enabled = false;
		}
	}

	static IShowHideView settingsView
	{
		get { return Static.settingsView; }
	}
}
}
