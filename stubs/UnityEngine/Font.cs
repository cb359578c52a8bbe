// Stand-in for UnityEngine.Font: a font; nothing is drawn.
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
