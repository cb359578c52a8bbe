// Stand-in for U3D.Threading.Tasks.Task: a System.Threading.Tasks.Task with continuations that can run on the main thread.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace U3D.Threading.Tasks
{
	public class Task
	{
		internal readonly System.Threading.Tasks.Task inner;

		internal Task(System.Threading.Tasks.Task inner)
		{
			this.inner = inner;
		}

		/// <summary>Runs the action on a worker thread.</summary>
		public static Task Run(Action action)
		{
			return new Task(System.Threading.Tasks.Task.Run(action));
		}

		/// <summary>Runs the action on the main thread (through the Dispatcher's queue).</summary>
		public static Task RunInMainThread(Action action)
		{
			var done = new System.Threading.Tasks.TaskCompletionSource<bool>();
			Dispatcher.RunInMainThread(() =>
			{
				try
				{
					action();
					done.SetResult(true);
				}
				catch (Exception e)
				{
					done.SetException(e);
					throw;
				}
			});
			return new Task(done.Task);
		}

		public static Task WhenAll(params Task[] tasks)
		{
			return new Task(System.Threading.Tasks.Task.WhenAll(tasks.Select(task => task.inner)));
		}

		/// <summary>Runs on a worker thread once this task has ended, however it ended.</summary>
		public Task ContinueWith(Action<Task> continuation)
		{
			return new Task(inner.ContinueWith(_ => continuation(this)));
		}

		/// <summary>Runs on the main thread once this task has ended, however it ended.</summary>
		public Task ContinueInMainThreadWith(Action<Task> continuation)
		{
			return ContinueInMainThread(() => continuation(this));
		}

		internal Task ContinueInMainThread(Action continuation)
		{
			return new Task(inner.ContinueWith(_ => RunInMainThread(continuation).inner).Unwrap());
		}
	}
}
