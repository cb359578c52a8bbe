// Stand-in for the engine's player loop: Host and tests run frames with a fixed time step, so runs are repeatable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>Seconds of one frame (unscaled).</summary>
		public static float frameTime = 1f / 30f;

		/// <summary>Runs first in each frame (the main-thread queue).</summary>
		public static event Action onFrameStart;

		/// <summary>Set by Application.Quit, with the code the process should exit with.</summary>
		public static bool quitRequested;
		public static int exitCode;

		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>
		/// One frame: time advances; onFrameStart; Start; FixedUpdate (as many fixed steps as fit); Update;
		/// coroutines; animators; LateUpdate; canvas layout and camera messages (Camera.RenderAll); OnGUI;
		/// WaitForEndOfFrame coroutines; destroys; Input's frame edges clear.
		/// </summary>
		public static void Step()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = frameTime;
			Time.unscaledTime += frameTime;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;

			onFrameStart?.Invoke();

			foreach (Component c in Live())
			{
				if (!c.started && c.awoken && c.enabledNotified)
				{
					c.started = true;
					Lifecycle.Send(c, "Start");
				}
			}

			Time.inFixedUpdate = true;
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				SendToStarted("FixedUpdate");
			}
			Time.inFixedUpdate = false;

			SendToStarted("Update");
			RunCoroutines(false);
			Animator.AdvanceAll(Time.unscaledDeltaTime);
			SendToStarted("LateUpdate");
			Camera.RenderAll();
			GUI.BeginFrame();
			SendToStarted("OnGUI");
			RunCoroutines(true);

			// What an OnDestroy destroys goes too.
			while (pendingDestroys.Count > 0)
			{
				Object[] destroys = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (Object obj in destroys)
					Lifecycle.DestroyNow(obj);
			}
			Lifecycle.Purge();
			coroutines.RemoveAll(c => c.finished);
			Input.EndFrame();
		}

		/// <summary>Runs frames until the given (unscaled) seconds have passed, or until quit is requested.</summary>
		public static void RunFor(float seconds)
		{
			RunFrames((int)Math.Ceiling(seconds / frameTime - 1e-3));
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !quitRequested; i++)
				Step();
		}

		/// <summary>Sends OnApplicationFocus(hasFocus) to every active, enabled component that has it.</summary>
		public static void SendApplicationFocus(bool hasFocus)
		{
			foreach (Component c in Live())
				if (c.enabledNotified)
					Lifecycle.Send(c, "OnApplicationFocus", hasFocus);
		}

		/// <summary>Destroys every object (sending OnDisable/OnDestroy) and clears the engine's static state.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.transform.parent == null)
					Lifecycle.DestroyNow(go);
			foreach (ScriptableObject so in ScriptableObject.all.ToArray())
				Lifecycle.DestroyNow(so);
			GameObject.all.Clear();
			Lifecycle.components.Clear();
			ScriptableObject.all.Clear();
			pendingDestroys.Clear();
			coroutines.Clear();
			quitRequested = false;
			exitCode = 0;
			Time.Reset();
			Input.Reset();
			GUI.drawnLabels.Clear();
			PlayerPrefs.Reset();
			Resources.Reset();
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner)
					c.Stop();
		}

		static Component[] Live()
		{
			return Lifecycle.components.Where(c => !c.destroyed).ToArray();
		}

		static void SendToStarted(string message)
		{
			foreach (Component c in Live())
				if (c.started && c.enabledNotified && !c.destroyed && Lifecycle.HasMessage(c, message))
					Lifecycle.Send(c, message);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.finished)
					continue;
				if (!Object.Alive(c.owner) || !c.owner.gameObject.activeInHierarchy)
					c.Stop();
				else if (c.Ready(endOfFrame))
					c.Advance();
			}
		}
	}
}
