// Stand-in for UnityEngine.UI.MaskableGraphic: a Graphic that masks could clip.
namespace UnityEngine.UI
{
	public class MaskableGraphic : Graphic
	{
	}
}
