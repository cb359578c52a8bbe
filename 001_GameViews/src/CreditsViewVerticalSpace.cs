/*
 * Sizes a vertical gap in a UI layout. The space value becomes the LayoutElement's preferred
 * height and the object's name, once on Start and again on each set through the property, which
 * clamps it to 0–200.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class CreditsViewVerticalSpace : MonoBehaviour
{
	LayoutElement _layoutElement;
	
	[SerializeField]
	[SetProperty("space")]
	private int _space = 10;
	public int space
	{
		get
		{
			return _space;
		}
		
		private set
		{
			_space = Mathf.Clamp(value, 0, 200);
			
			SetSpace();
		}
	}

	public LayoutElement layoutElement
	{
		get
		{
			if(_layoutElement == null)
			{
				// Fetches the required LayoutElement on first use and caches it through the
				// setter, so later reads skip GetComponent.
				layoutElement = GetComponent<LayoutElement>();
			}
			
			return _layoutElement;
		}
		
		set
		{
			_layoutElement = value;
		}
	}

	public void Start()
	{
		SetSpace();
	}

	public void SetSpace()
	{
		layoutElement.preferredHeight = space;
		name = "VSpace " + space;
	}
}
