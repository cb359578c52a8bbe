/*
 * Scrolls a ScrollRect's content with the arrow keys by moving its local position each frame.
 * GetInput eases the working velocity _scrollVelocity toward plus or minus scrollVelocity on each
 * axis while a key is held and the normalized position has room toward that side, and back toward
 * zero otherwise. ApplyVelocity then moves the content, and Clamp resets hold timers once the
 * position passes an edge. When both keys on an axis are held, right beats left and down beats up.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class KeyboardScroll : MonoBehaviour
{
	ScrollRect scrollRect;
	
	/// <summary>
	/// Target speed per axis in local units per second; _scrollVelocity holds the current eased
	/// speed.
	/// </summary>
	public Vector2 scrollVelocity = Vector2.zero;
    public Vector2 _scrollVelocity = Vector2.zero;
	
	public enum KeyboardScrollAccelerationMode
	{
		ConstantAcceleration,
		AcclerateOverTime,
	}
	public KeyboardScrollAccelerationMode keyboardScrollAccelerationMode;
	/// <summary>
	/// Seconds each arrow has been held, used as the curve input in AcclerateOverTime mode; reset
	/// on key release or when the position passes the matching edge.
	/// </summary>
	public float timeSpentHoldingLeft, timeSpentHoldingRight, timeSpentHoldingUp, timeSpentHoldingDown;
	public bool canScrollLeft = true, canScrollRight = true, canScrollUp = true, canScrollDown = true;
	public bool accelerateIntoVelocity = true;
	public float constantAccelerationSpeed = 1;
	public AnimationCurve accelerationOverTime = AnimationCurve.Linear(0, 0, 1, 1);
	public float deaccelerateSpeed = 10;

	void Start()
    {
		scrollRect = GetComponent<ScrollRect>();
    }
	
	void Update()
	{
		GetInput();
		ApplyVelocity();
		Clamp();
	}

	void GetInput()
	{
		if(Input.GetKeyUp(KeyCode.LeftArrow))
		{
			timeSpentHoldingLeft = 0;
		}
		if(Input.GetKeyUp(KeyCode.RightArrow))
		{
			timeSpentHoldingRight = 0;
		}
		if(Input.GetKeyUp(KeyCode.UpArrow))
		{
			timeSpentHoldingUp = 0;
		}
		if(Input.GetKeyUp(KeyCode.DownArrow))
		{
			timeSpentHoldingDown = 0;
		}

		// A direction is only driven while the normalized position has room on that side;
		// otherwise this axis eases back toward zero at deaccelerateSpeed.
		if(canScrollRight && Input.GetKey(KeyCode.RightArrow) && scrollRect.horizontalNormalizedPosition < 1)
		{
			Accelerate(ref _scrollVelocity.x, scrollVelocity.x, GetAcceleration(timeSpentHoldingRight));
			// Hold time grows only on frames where the key is driving the scroll.
			timeSpentHoldingRight += Time.deltaTime;
		}
		else if(canScrollLeft && Input.GetKey(KeyCode.LeftArrow) && scrollRect.horizontalNormalizedPosition > 0)
		{
			Accelerate(ref _scrollVelocity.x, -scrollVelocity.x, GetAcceleration(timeSpentHoldingLeft));
			timeSpentHoldingLeft += Time.deltaTime;
		}
		else
		{
			Accelerate(ref _scrollVelocity.x, 0, deaccelerateSpeed);
		}
		
		if(canScrollDown && Input.GetKey(KeyCode.DownArrow) && scrollRect.verticalNormalizedPosition > 0)
		{
			Accelerate(ref _scrollVelocity.y, scrollVelocity.y, GetAcceleration(timeSpentHoldingDown));
			timeSpentHoldingDown += Time.deltaTime;
		}
		else if(canScrollUp && Input.GetKey(KeyCode.UpArrow) && scrollRect.verticalNormalizedPosition < 1)
		{
			Accelerate(ref _scrollVelocity.y, -scrollVelocity.y, GetAcceleration(timeSpentHoldingUp));
			timeSpentHoldingUp += Time.deltaTime;
		}
		else
		{
			Accelerate(ref _scrollVelocity.y, 0, deaccelerateSpeed);
		}
	}
	
	float GetAcceleration(float timeSpentHolding)
	{
		if(keyboardScrollAccelerationMode == KeyboardScrollAccelerationMode.ConstantAcceleration)
		{
			return constantAccelerationSpeed;
		}
		else if(keyboardScrollAccelerationMode == KeyboardScrollAccelerationMode.AcclerateOverTime)
		{
			// With the default linear curve, a key held for 0.5 seconds gives a rate of 0.5, and
			// one held for a full second gives 1.
			return accelerationOverTime.Evaluate(timeSpentHolding);
		}
		
		Debug.LogError("KeyboardScrollAccelerationMode " + keyboardScrollAccelerationMode + " not recognized.");
		return 0;
	}

	/// <summary>
	/// Accelerates velocity into target velocity.
	/// </summary>
	void Accelerate(ref float velocity, float targetVelocity, float accelerateSpeed)
	{
		if(accelerateIntoVelocity && velocity != targetVelocity)
		{
			// Lerping by accelerateSpeed * deltaTime closes a fixed share of the gap each frame:
			// at speed 10 and 60 fps that is about 1/6. Factors above 1 are clamped by Lerp and
			// snap straight to the target.
			velocity = Mathf.Lerp(velocity, targetVelocity, accelerateSpeed * Time.deltaTime);
		}
		else
		{
			// With easing off, or once velocity equals the target, it is set directly.
			velocity = targetVelocity;
		}
	}
	
	void ApplyVelocity()
	{
		// Writes localPosition directly instead of using the ScrollRect's own velocity.
		scrollRect.content.localPosition = new Vector3(scrollRect.content.localPosition.x + _scrollVelocity.x * Time.deltaTime, scrollRect.content.localPosition.y + _scrollVelocity.y * Time.deltaTime, scrollRect.content.localPosition.z);
	}
	
	/// <summary>
	/// Leaves the position itself alone and only resets the hold timer for the direction that
	/// overshot.
	/// </summary>
	void Clamp()
	{
		if(scrollRect.horizontalNormalizedPosition > 1)
		{
			timeSpentHoldingRight = 0;
		}
		else if(scrollRect.horizontalNormalizedPosition < 0)
		{
			timeSpentHoldingLeft = 0;
		}

		if(scrollRect.verticalNormalizedPosition > 1)
		{
			timeSpentHoldingUp = 0;
		}
		else if(scrollRect.verticalNormalizedPosition < 0)
		{
			timeSpentHoldingDown = 0;
		}
	}
}
