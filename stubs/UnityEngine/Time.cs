// Stand-in for UnityEngine.Time: frame timing, advanced by EngineLoop with a fixed step (a class, as the game uses it as a field type).
namespace UnityEngine
{
	public class Time
	{
		static float s_deltaTime;
		internal static bool inFixedUpdate;

		/// <summary>Scaled seconds of the last frame (fixedDeltaTime inside FixedUpdate).</summary>
		public static float deltaTime
		{
			get { return inFixedUpdate ? fixedDeltaTime : s_deltaTime; }
			internal set { s_deltaTime = value; }
		}

		public static float time { get; internal set; }

		public static float timeScale { get; set; } = 1f;

		public static float unscaledDeltaTime { get; internal set; }

		public static float unscaledTime { get; internal set; }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static float fixedTime { get; set; }

		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			s_deltaTime = 0f;
			inFixedUpdate = false;
			time = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
