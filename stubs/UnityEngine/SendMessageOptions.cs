// Stand-in for UnityEngine.SendMessageOptions: whether SendMessage wants a component that has the method.
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
