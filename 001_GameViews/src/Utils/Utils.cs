using System;

/// <summary>
/// The project's utility layer. Each nested type lives in its own file (Utils/*.cs).
/// </summary>
public static partial class Utils
{
    public enum LogType
    {
        Verbose,
        Warning,
        Error
    }

    public static void Log(string message)
    {
        Log(LogType.Verbose, message);
    }

    public static void Log(LogType logType, string message)
    {
        switch (logType)
        {
        case LogType.Warning:
            UnityEngine.Debug.LogWarning(message);
            break;
        case LogType.Error:
            UnityEngine.Debug.LogError(message);
            break;
        default:
            UnityEngine.Debug.Log(message);
            break;
        }
    }

    /// <summary>
    /// Marks a value as deliberately unused.
    /// </summary>
    public static void Unused(object value)
    {
    }

    public static void Swap<T>(ref T a, ref T b)
    {
        T temp = a;
        a = b;
        b = temp;
    }
}
