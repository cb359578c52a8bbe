// Stand-in for U3D.Threading.Tasks.Task<T>: a task with a result.
using System;

namespace U3D.Threading.Tasks
{
	public class Task<T> : Task
	{
		internal Task(System.Threading.Tasks.Task<T> inner) : base(inner)
		{
		}

		/// <summary>Waits for the task; throws its exception if it failed.</summary>
		public T Result { get { return ((System.Threading.Tasks.Task<T>)inner).Result; } }

		public Task ContinueWith(Action<Task<T>> continuation)
		{
			return new Task(inner.ContinueWith(_ => continuation(this)));
		}

		public Task ContinueInMainThreadWith(Action<Task<T>> continuation)
		{
			return ContinueInMainThread(() => continuation(this));
		}
	}
}
