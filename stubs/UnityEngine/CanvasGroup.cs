// Stand-in for UnityEngine.CanvasGroup: alpha, interactivity and raycast blocking for a UI subtree.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}
