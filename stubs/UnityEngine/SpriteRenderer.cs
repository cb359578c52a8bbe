// Stand-in for UnityEngine.SpriteRenderer: keeps its sprite and tint; nothing is drawn.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
