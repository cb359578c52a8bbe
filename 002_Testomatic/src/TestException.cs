/*
 * Exceptions a test throws to end itself. Each message becomes the result description, and Test
 * maps each type to Passed, Failed, Disabled or TimedOut.
 */
namespace Testomatic
{

using System;
using UnityEngine;

[System.Serializable]
public abstract class TestException : Exception
{
	/// <summary>
	/// Test uses this base type to choose which stack frame reports the line.
	/// </summary>
	public TestException(string message) : base(message) { }
}

[System.Serializable]
internal class SucceedException : TestException
{
	public SucceedException() : base("Test succeeded.") { }
}

[System.Serializable]
internal class FailException : TestException
{
	public FailException(string reasonForFailure) : base(reasonForFailure) { }
}

[System.Serializable]
internal class DisableException : TestException
{
	public DisableException() : base("Test disabled.") { }
}

[System.Serializable]
internal class TimeOutException : TestException
{
	public TimeOutException() : base("Test manually timed out.") { }
}

} // namespace Testomatic
