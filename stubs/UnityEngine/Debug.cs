// Stand-in for UnityEngine.Debug: log lines go to standard output; isDebugBuild follows the build configuration.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>Follows the build configuration; a test may set it to run a release path.</summary>
#if DEBUG
		public static bool isDebugBuild { get; set; } = true;
#else
		public static bool isDebugBuild { get; set; } = false;
#endif

		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception);
		}

		static void Write(LogType type, object message)
		{
			Console.Out.WriteLine(type == LogType.Log ? message?.ToString() : type + ": " + message);
		}
	}
}
