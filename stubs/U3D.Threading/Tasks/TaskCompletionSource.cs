// Stand-in for U3D.Threading.Tasks.TaskCompletionSource<T>: a task that ends when its result is set.
namespace U3D.Threading.Tasks
{
	public class TaskCompletionSource<T>
	{
		readonly System.Threading.Tasks.TaskCompletionSource<T> _source = new System.Threading.Tasks.TaskCompletionSource<T>();

		public TaskCompletionSource()
		{
			Task = new Task<T>(_source.Task);
		}

		public Task<T> Task { get; private set; }

		public void SetResult(T result)
		{
			_source.SetResult(result);
		}
	}
}
