/*
 * Copies the source renderer's color onto the target Image every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CopyColor : MonoBehaviour
{
	public CanvasRenderer sourceRenderer;
	public Image destImage;
	
	void Update()
	{
		destImage.color = sourceRenderer.GetColor();
	}
}
