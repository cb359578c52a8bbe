/*
 * Auto-scrolls a ScrollRect's content at scrollVelocity on each enabled axis, using unscaled time.
 * Turning an axis on through scrollingX or scrollingY either ramps its speed linearly from 0 over
 * accelerateTime with a timer or sets it at once; turning it off zeroes the speed. Each frame, any
 * axis whose normalized position has left the 0–1 range is switched off, so scrolling halts at the
 * end of the content.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class LayoutAutoScroll : MonoBehaviour
{
	ScrollRect scrollRect;
	
    public Vector2 scrollVelocity = Vector2.zero;
    Vector2 _scrollVelocity = Vector2.zero;

	Timer accelerateXTimer, accelerateYTimer;
	public bool accelerateIntoVelocity = true;
	public float accelerateTime = 0.5f;
	/// <summary>
	/// The initial true bypasses the setter, so the axis moves at a _scrollVelocity of zero until
	/// the property itself is set true.
	/// </summary>
	public bool _scrollingX = true;
	public bool scrollingX
	{
		get
		{
			return _scrollingX;
		}
		
		set
		{
			_scrollingX = value;
			
			if(scrollingX)
			{
				if(accelerateIntoVelocity)
				{
					// The timers are created in Start, so this property should not be set true
					// before Start runs.
					accelerateXTimer.Set(accelerateTime, 1);
					accelerateXTimer.Start();
				}
				else
				{
					_scrollVelocity.x = scrollVelocity.x;
				}
			}
			else
			{
				_scrollVelocity.x = 0;
			}
		}
	}
	
	public bool _scrollingY = true;
	public bool scrollingY
	{
		get
		{
			return _scrollingY;
		}
		
		set
		{
			_scrollingY = value;
			
			if(scrollingY)
			{
				if(accelerateIntoVelocity)
				{
					accelerateYTimer.Set(accelerateTime, 1);
					accelerateYTimer.Start();
				}
				else
				{
					_scrollVelocity.y = scrollVelocity.y;
				}
			}
			else
			{
				_scrollVelocity.y = 0;
			}
		}
	}

	void Start()
    {
		scrollRect = GetComponent<ScrollRect>();
		
		accelerateXTimer = new Timer();
		accelerateXTimer.OnComplete += HandleOnCompleteAccelerateXTimer;
		
		accelerateYTimer = new Timer();
		accelerateYTimer.OnComplete += HandleOnCompleteAccelerateYTimer;
    }
	
	void HandleOnCompleteAccelerateXTimer()
	{
		// Snaps to the exact target when the ramp ends, since the last Lerp used the normalized
		// time from before the final Loop.
		_scrollVelocity.x = scrollVelocity.x;
	}
	void HandleOnCompleteAccelerateYTimer()
	{
		_scrollVelocity.y = scrollVelocity.y;
	}
	
	void Update()
	{
		if(accelerateXTimer.timerState == TimerState.Playing)
		{
			// With a normalized time of 0.5, the speed is half of scrollVelocity.x.
			_scrollVelocity.x = Mathf.Lerp(0, scrollVelocity.x, accelerateXTimer.GetNormalizedTime());
			
			accelerateXTimer.Loop(Time.unscaledDeltaTime);
		}
		
		if(accelerateYTimer.timerState == TimerState.Playing)
		{
			_scrollVelocity.y = Mathf.Lerp(0, scrollVelocity.y, accelerateYTimer.GetNormalizedTime());
			
			accelerateYTimer.Loop(Time.unscaledDeltaTime);
		}
		
		if(scrollingX)
		{
			scrollRect.content.localPosition = new Vector3(scrollRect.content.localPosition.x + _scrollVelocity.x * Time.unscaledDeltaTime, scrollRect.content.localPosition.y, scrollRect.content.localPosition.z);
		}
		
		if(scrollingY)
		{
			scrollRect.content.localPosition = new Vector3(scrollRect.content.localPosition.x, scrollRect.content.localPosition.y + _scrollVelocity.y * Time.unscaledDeltaTime, scrollRect.content.localPosition.z);
		}
		
		// Turning the axis off through the property also zeroes its speed. The content can sit
		// slightly past the edge, because its position is not pulled back.
		if(scrollRect.horizontalNormalizedPosition > 1)
		{
			scrollingX = false;
		}
		else if(scrollRect.horizontalNormalizedPosition < 0)
		{
			scrollingX = false;
		}
		
		if(scrollRect.verticalNormalizedPosition > 1)
		{
			scrollingY = false;
		}
		else if(scrollRect.verticalNormalizedPosition < 0)
		{
			scrollingY = false;
		}
	}
}
