// Stand-in for UnityEngine.Application: the player's settings and paths; scenes load by running the builder the host registered.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>The scene builders by scene name, filled by the host; LoadLevel runs one.</summary>
		public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();

		static string[] s_commandLineArgs;

		public static string productName = "Game";

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows())
					return RuntimePlatform.WindowsPlayer;
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		/// <summary>The folder that environment variable GAME_DATA_PATH names, else ~/.local/share/productName; created when asked for.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", productName);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>No browser here: the URL is written to the log.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>Unloads the scene (every root object not kept with DontDestroyOnLoad) and builds the named one.</summary>
		public static void LoadLevel(string name)
		{
			if (!CanLoad(name))
				return;
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.transform.parent == null && !go.keptOnLoad)
					Lifecycle.DestroyNow(go);
			sceneBuilders[name]();
		}

		static bool CanLoad(string name)
		{
			if (!string.IsNullOrEmpty(name) && sceneBuilders.ContainsKey(name))
				return true;
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		/// <summary>Builds the named scene next frame, adding it to what is already there.</summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			var operation = new AsyncOperation();
			Action load = null;
			load = () =>
			{
				EngineLoop.onFrameStart -= load;
				if (CanLoad(name))
					sceneBuilders[name]();
				operation.done = true;
			};
			EngineLoop.onFrameStart += load;
			return operation;
		}

		/// <summary>The process's arguments, with the program first; the host may set others.</summary>
		public static string[] GetCommandLineArgs()
		{
			return s_commandLineArgs ?? Environment.GetCommandLineArgs();
		}

		public static void SetCommandLineArgs(string[] args)
		{
			s_commandLineArgs = args;
		}

		public static void Quit()
		{
			EngineLoop.quitRequested = true;
		}

		/// <summary>Quits with this process exit code (the test driver's result).</summary>
		public static void Quit(int exitCode)
		{
			EngineLoop.exitCode = exitCode;
			EngineLoop.quitRequested = true;
		}
	}
}
