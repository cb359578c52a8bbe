/*
 * Base for UI elements that track mouse hover. Each Update tests the mouse against the
 * RectTransform through the UI camera, and calls SetHovering only when the result flips, so
 * subclasses can react to enter and leave.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class MarketLuggageViewRectTransformUIBase : MonoBehaviour
{
	Camera _uiCamera;
	public Camera uiCamera
	{
		get {
			// Found by object name on first access, then cached through the setter.
			if(this._uiCamera == null)
				this.uiCamera = GameObject.Find ("UI Camera").GetComponent<Camera>();
			return this._uiCamera;
		}
		set {this._uiCamera = value;}
	}
	
	#region components
	[HideInInspector]public RectTransform rectTransform;
	#endregion
	#region properties
	public bool hovering;
	#endregion
	
	#region constructor
	#endregion
	
	#region initialization
	protected virtual void Awake()
	{
		this.rectTransform = GetComponent <RectTransform>();
	}

	protected virtual void Update()
	{
		UpdateHovering();
	}
	#endregion
		
	#region functionality
	public virtual void UpdateHovering()
	{
		bool h = RectTransformUtility.RectangleContainsScreenPoint(this.rectTransform, Input.mousePosition, this.uiCamera);
		
		if( this.hovering != h)
		{
			SetHovering(h);
		}
	}
	
	protected virtual void SetHovering(bool _hovering)
	{	
		this.hovering = _hovering;
	}
	#endregion
}
