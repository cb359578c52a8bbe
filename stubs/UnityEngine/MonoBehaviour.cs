// Stand-in for UnityEngine.MonoBehaviour: a script component; the engine sends it messages and runs its coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine up to its first yield now, then each frame (only while the object is active).</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			EngineLoop.coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}
	}
}
