/*
 * Base MonoBehaviour for runtime tests. At Awake it binds to its result in the current TestRunner,
 * or queues Awake to run again when a run starts. After that, the Test* hooks run only while its
 * state is Running. A hook ends the test by throwing one of the TestException types, which
 * TryCallIfRunning maps to a final state, recording the message and source line. FixedUpdate adds
 * up the duration and checks timeouts every physics step.
 */
namespace Testomatic
{

using System;
using System.Diagnostics;
using UnityEngine;

/**
 * We used to have the concept of a virtual test, but everything wound up being tied to a gameobject so we
 * took the shortcut of making a monobehaviour test.
 * 
 * This class can be used to make runtime tests on scene data, prefab data, etc..
 */
public class Test : MonoBehaviour, iTestable
{
	private TestComponentResult m_associatedTestResult;

	private float m_currTestDurationInSeconds;

	public TimeoutSpecifier timeout = new TimeoutSpecifier("Test Specific Timeout");

	// Get test state from current TestRunner and auto-disable and hide times when test doesn't partake in the testing process.
	// Avoids "ghost" tests doing stuff when a test run is not in progress.
	public void Awake()
	{
		if (TestRunner.instance != null)
		{
			CalculateInitialTestState();
		}
		else
		{
			// RunTests replays this queued Awake once the runner exists, so a test that woke early
			// still finds its result.
			TestRunner.AddInitialAction(()=> { Awake(); } );
		}

		// With no associated result the state reads Disabled, so TestAwake is skipped until
		// binding succeeds.
		TryCallIfRunning(TestAwake);
	}
	
	public void Start()
	{
		if (GetIsTestRunInProgress())
		{
			TryCallIfRunning(TestStart);
			HandleAutomaticTimeout();
		}
		else
		{
			// Outside a run, every queued action is dropped, other tests' included, and this
			// component removes itself.
			TestRunner.ClearInitialActions();
			Destroy(this);
		}
	}

	public void FixedUpdate()
	{
		if (testState == TestState.Running)
		{
			// Duration counts fixed steps, so it follows game time rather than wall-clock time.
			m_currTestDurationInSeconds += Time.fixedDeltaTime;
			m_associatedTestResult.testDurationInSeconds = m_currTestDurationInSeconds;
		}

		HandleAutomaticTimeout();

		TryCallIfRunning(TestFixedUpdate);
	}

	public void Update()
	{
		TryCallIfRunning(TestUpdate);
	}

	public TestState testState
	{
		get
		{
			// A test with no result in the current run reports Disabled and never runs its hooks.
			return m_associatedTestResult != null ? m_associatedTestResult.testState : TestState.Disabled;
		}

		private set
		{
			InternalAssert.Assert(m_associatedTestResult != null);
			m_associatedTestResult.testState = value;
		}
	}

	public float currTestDurationInSeconds
	{
		get
		{
			return m_currTestDurationInSeconds;
		}
	}

	protected void Succeed()
	{
		throw new SucceedException();
	}
	
	protected void Fail()
	{
		throw new FailException("Test failed.");
	}
	
	protected void Fail(string reasonForFailure)
	{
		throw new FailException(reasonForFailure);
	}

	protected void Disable()
	{
		throw new DisableException();
	}

	protected void TimeOut()
	{
		throw new TimeOutException();
	}

	protected virtual void TestAwake() { }
	protected virtual void TestStart() { }
	protected virtual void TestFixedUpdate() { }
	protected virtual void TestUpdate() { }

	private bool GetIsTestRunInProgress()
	{
		return TestRunner.instance != null && TestRunner.instance.isRunningTests;
	}
	
	// Can only run this once a TestRunner instance exists.
	private void CalculateInitialTestState()
	{
		TestRunner testRunner = TestRunner.instance;
		InternalAssert.Assert(testRunner != null);

		ComponentRef thisComponentRef = ComponentRef.Create(this);
		m_associatedTestResult = testRunner.FindAssociatedComponentResult(thisComponentRef);
		InternalAssert.Assert(m_associatedTestResult == null || testState == TestState.Pending);

		if (testState == TestState.Pending)
		{
			if (enabled)
			{
				// Enabled components start Running; disabled ones are recorded as Disabled and
				// never run.
				testState = TestState.Running;
			}
			else
			{
				testState = TestState.Disabled;
			}
		}
	}

	private void TryCallIfRunning(Action callMethod)
	{
		if (testState == TestState.Running)
		{
			try
			{
				callMethod();
			}

			catch (SucceedException e)
			{
				testState = TestState.Passed;
				SetFinalException(e);
			}

			catch (FailException e)
			{
				testState = TestState.Failed;
				SetFinalException(e);
			}

			catch (DisableException e)
			{
				testState = TestState.Disabled;
				SetFinalException(e);
			}

			catch (TimeOutException e)
			{
				testState = TestState.TimedOut;
				SetFinalException(e);
			}

			catch (Exception e)
			{
				testState = TestState.Failed;
				SetFinalException(e);
			}
		}
	}

	private void HandleAutomaticTimeout()
	{
		if (testState != TestState.Running)
		{
			return;
		}

		// A test-specific timeout takes precedence; otherwise the command-line default applies,
		// and a negative default disables it.
		if (timeout.enabled)
		{
			if (timeout.GetHasTimedOut(m_currTestDurationInSeconds))
			{
				testState = TestState.TimedOut;
				// Duration is clamped to the limit, so a 5 second timeout reached at 5.02 seconds
				// is reported as 5.
				m_currTestDurationInSeconds = Math.Min(m_currTestDurationInSeconds, timeout.timeoutInSeconds);
				m_associatedTestResult.resultDescription = "Test specific timeout of " + timeout.timeoutInSeconds + " seconds reached";
			}
		}
		else
		{
			TimeoutSpecifier defaultPerTestTimeout = new TimeoutSpecifier(CommandLineSettings.defaultPerTestTimeout);
			if (defaultPerTestTimeout.GetHasTimedOut(m_currTestDurationInSeconds))
			{
				testState = TestState.TimedOut;
				m_currTestDurationInSeconds = Math.Min(m_currTestDurationInSeconds, defaultPerTestTimeout.timeoutInSeconds);
				m_associatedTestResult.resultDescription = "Default per test timeout of " + defaultPerTestTimeout.timeoutInSeconds + " seconds reached";
			}
		}
	}

	private static TextFileLineRef GetTextFileLineRefFromException(Exception exception)
	{
		InternalAssert.Assert(exception != null);

		StackTrace exceptionTrace = new StackTrace(exception, true);

		StackFrame[] frames = exceptionTrace.GetFrames();
		int bestFrameIndex = 0;
		// Frame 0 is the throwing helper such as Fail, so frame 1 is the test's own call.
		if (exception is TestException)
		{
			bestFrameIndex = 1;
		}
		else if (exception is NUnit.Framework.AssertionException)
		{
			bestFrameIndex = 2;
		}
		
		// With no frames this gives -1, the loop is skipped and an empty reference is returned
		// below.
		bestFrameIndex = System.Math.Min(bestFrameIndex, frames.Length - 1);
		// Frames without debug symbols (the assertion library's own) are passed over to the first one with a file.
		while (bestFrameIndex < frames.Length - 1 && frames[bestFrameIndex].GetFileName() == null)
		{
			bestFrameIndex++;
		}

		if (frames.Length > 0)
		{
			StackFrame bestFrame = frames[bestFrameIndex];
			string fileName = bestFrame.GetFileName();
			int lineNumber = bestFrame.GetFileLineNumber();
			return new TextFileLineRef(fileName, lineNumber);
		}

		return new TextFileLineRef();
	}

	private void SetFinalException(Exception exception)
	{
		InternalAssert.Assert(m_associatedTestResult != null);
		m_associatedTestResult.testCompletionFileLine = GetTextFileLineRefFromException(exception);
		m_associatedTestResult.resultDescription = exception.Message;
	}
}

} // namespace Testomatic
