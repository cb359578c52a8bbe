// Stand-in for UnityEngine.UI.Image: keeps its sprite and colour; nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}
}
