// Stand-in for UnityEngine.AsyncOperation: the progress of a scene load (scenes are built in one step here).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return done ? 1f : 0f; }
		}
	}
}
