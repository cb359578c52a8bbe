// Stand-in for UnityEngine.Skybox: a camera's sky material; nothing is drawn.
namespace UnityEngine
{
	public class Skybox : Behaviour
	{
		public Material material;
	}
}
