namespace Testomatic
{
using System;
using UnityEngine;

/// <summary>
/// Every member has an empty body. No condition is checked, no delegate is invoked and nothing is
/// logged, and AreAssertsEnabled reports false. Arguments are still evaluated at the call site.
/// </summary>
public static class InternalAssert
{
	public static void Assert(bool condition)
	{
	}

	public static void Assert(bool condition, string message)
	{
	}

	public static void Assert(Func<bool> condition)
	{
	}

	public static void Assert(Func<bool> condition, string message)
	{
	}

	public static void SlowAssert(Func<bool> condition)
	{
	}

	public static void SlowAssert(Func<bool> condition, string message)
	{
	}

	// Leave this blank to give us a simple hook to hang a breakpoint on for error cases (like giving us a simple Assert point to hang our hat on).
	public static void Break() { }

	public static void LogError(string message)
	{
	}

	public static void Log(string message)
	{
	}

	public static void LogWarning(string message)
	{
	}

	public static void ConditionalLogWarning(bool condition, string message)
	{
	}

	public static void ConditionalLogWarning(Func<bool> condition, string message)
	{
	}

	public static bool AreAssertsEnabled()
	{
		return false;
	}
}

[Serializable]
internal class InternalAssertException : Exception
{
	public InternalAssertException(string message) : base(message) { }
}

} // namespace Testomatic
