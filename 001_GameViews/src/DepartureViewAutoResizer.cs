using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Sizes this rect to the summed heights of its direct children and eases towards that height every
/// frame.
/// </summary>
public class DepartureViewAutoResizer : MonoBehaviour {

	public VerticalLayoutGroup extraContents;
	public float moveSpeed = 0.25f;

	RectTransform ourTransform;

	void Awake() {
		ourTransform = (RectTransform)transform;
	}

	void OnEnable()
	{
		// On enable the height snaps straight to the measured value after the waits. From then on
		// Update eases towards it.
		StartCoroutine(WaitFrameAndUpdateHeightToDesiredHeight());
	}

	IEnumerator WaitFrameAndUpdateHeightToDesiredHeight()
	{
		//It's very annoying that we need the extra frame here.
		//The trouble is, we're evaluating the size of the departure view while the extra contents are still deactivated.
		//Waiting a frame means they're activated and have had their layout controllers affect their size. Then we can evaluate the 
		//height based on that info.
		//I still feel this could be more reliable.
		//Not really sure how we'd go about ensuring our layout groups have updated before we evaluate, and even now it feel a
		//little wrong to evaluate the height here. Should really know if something external has changed. But this doesn't work if
		//we have to update each frame because it doesn't update with the move speed, just changes height back immediately.
		yield return new WaitForEndOfFrame();
		// The second wait gives the layout controllers another frame before the children are
		// measured.
		yield return new WaitForEndOfFrame();

		float desiredHeight = CalculateDesiredHeight();
		UpdateHeightTo(desiredHeight);
	}

	void Update()
	{
		float desiredHeight = CalculateDesiredHeight();
		float newHeight = Utils.Maths.MoveTowards(ourTransform.sizeDelta.y, desiredHeight, moveSpeed * Time.unscaledDeltaTime);
		UpdateHeightTo(newHeight);
	}

	float CalculateDesiredHeight()
	{
		float desiredHeight = 0.0f;
		for (int i = 0; i < transform.childCount; i++)
		{
			// Every direct child must have a RectTransform.
			RectTransform child = transform.GetChild(i).GetComponent<RectTransform>();
			desiredHeight += child.GetHeight();
		}
		return desiredHeight;
	}


	void UpdateHeightTo(float newHeight)
	{
		RectTransform rectTransform = (RectTransform) transform;
		Vector2 updatedSize = new Vector2(rectTransform.sizeDelta.x, newHeight);
		rectTransform.sizeDelta = updatedSize;
	}

}
