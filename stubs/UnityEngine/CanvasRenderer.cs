// Stand-in for UnityEngine.CanvasRenderer: the drawing side of a UI element; keeps its colour.
namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		Color _color = Color.white;

		public Color GetColor() { return _color; }
		public void SetColor(Color color) { _color = color; }
	}
}
