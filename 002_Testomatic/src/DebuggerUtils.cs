namespace Testomatic
{
	using System.Threading;

	public static class DebuggerUtils
	{
		/// <summary>
		/// A "blocking" utility function which as long as the debugger has not attached. 
		/// 
		/// Use this when debugging Mono-specific native crashes or utility operations for the Testomatic framework as
		/// "Attach to Unity when a breakpoint is hit" under Debug->Start Debugging doesn't allow that level of debugging
		/// to happen properly...
		/// 
		/// Also, the "Attach to Process" option in MonoDevelop doesn't always play nice with the Unity Editor so just use this option.
		/// </summary>
		public static void WaitForDebugger()
		{
			UnityEngine.Debug.Log("Testomatic: Waiting for debugger to connect...");
			// Blocks the calling thread until a debugger attaches, logging once a second. If none
			// attaches it never returns.
			while (!System.Diagnostics.Debugger.IsAttached)
			{
				Thread.Sleep(1000);
				UnityEngine.Debug.Log("Testomatic: Continuing waiting for debugger.");
			}
		}
	}
}
