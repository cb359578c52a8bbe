// Stand-in for U3D.Threading's Dispatcher: a main-thread queue that the engine's frame loop empties at the start of each frame.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace U3D.Threading
{
	public static class Dispatcher
	{
		static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

		/// <summary>Hooks the queue to the frame loop; calling it again keeps one hook.</summary>
		public static void Initialize()
		{
			EngineLoop.onFrameStart -= RunQueued;
			EngineLoop.onFrameStart += RunQueued;
		}

		/// <summary>Runs the action on the main thread at the start of the next frame.</summary>
		public static void RunInMainThread(Action action)
		{
			queue.Enqueue(action);
		}

		/// <summary>An action that throws is logged and the rest still run.</summary>
		static void RunQueued()
		{
			while (queue.TryDequeue(out Action action))
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
