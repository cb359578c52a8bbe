/*
 * Singleton ScriptableObject that holds the state of a test run. RunTests builds a TestSceneResult
 * from the desc and replays the actions queued by tests that woke early. Update ends the run once
 * the result reports finished, and CancelTests marks unfinished tests Cancelled. Tests read their
 * results through FindAssociatedComponentResult.
 */
namespace Testomatic
{

using UnityEngine;
using System.Collections.Generic;
using System;

/**
 * Class for mamaging running of the test suite.
 */
[System.Serializable]
public class TestRunner : ScriptableObject 
{
	[SerializeField]
	private bool m_isRunningTests;
	
	[SerializeField]
	private TestSceneResult m_testResult;
	
	private static TestRunner ms_instance = null;
	private static List<System.Action> ms_initialActions = null;
	
	/// <summary>
	/// CreateInstance runs this, registering the new object as the singleton.
	/// </summary>
	private TestRunner()
	{
		hideFlags = HideFlags.HideAndDontSave;

		InternalAssert.Assert(ms_instance == null);
		ms_instance = this;
	}

	public static TestRunner GetOrCreate()
	{
		TestRunner testRunner = ms_instance;
		if (testRunner == null)
		{
			testRunner = ScriptableObject.CreateInstance<TestRunner>();
		}

		InternalAssert.Assert(testRunner != null);
		InternalAssert.Assert(ms_instance == testRunner);
		return testRunner;
	}

	/// <summary>
	/// Can be null, unlike GetOrCreate; Test relies on this to tell whether a runner exists yet.
	/// </summary>
	public static TestRunner instance
	{
		get 
		{ 
			return ms_instance;
		}
	}

	public bool isRunningTests
	{
		get
		{ 
			return m_isRunningTests;
		}
	}

	public TestSceneDesc testDesc
	{
		get
		{
			return m_testResult != null ? m_testResult.testSceneDesc : null;
		}
	}

	public TestSceneResult testResult
	{
		get
		{
			return m_testResult;
		}
	}


	public void RunTests(TestSceneDesc inTest)
	{
		m_isRunningTests = true;
		// Any earlier result is replaced, so results from a previous run are lost.
		m_testResult = TestSceneResult.Create(inTest);

		// Tests that woke before the run now find their results; the list is taken first, as they may queue again.
		List<Action> initialActions = ms_initialActions;
		ms_initialActions = null;
		if (initialActions != null)
		{
			foreach (System.Action initialAction in initialActions)
			{
				initialAction();
			}
		}
	}

	public void CancelTests()
	{
		if (m_isRunningTests)
		{
			// Only Pending and Running tests change; finished tests keep their final states.
			m_testResult.SetTestsInStateToNewState(TestState.Pending, TestState.Cancelled);
			m_testResult.SetTestsInStateToNewState(TestState.Running, TestState.Cancelled);
			m_isRunningTests = false;
		}
	}

	public void ClearResults()
	{
		m_isRunningTests = false;
		m_testResult = null;
	}

	public void Update()
	{
		if (m_isRunningTests)
		{
			InternalAssert.Assert(testResult != null);

			if (testResult.isFinished)
			{
				// Only the flag is cleared; testResult stays available for reading after the run.
				m_isRunningTests = false;
			}
		}
	}

	/**
	 * Add an action which should be taken when a test run starts, for tests whose awake methods were called before it (too late for callbacks).
	 */
	public static void AddInitialAction(Action initialAction)
	{
        // Static so tests can queue actions before any runner instance exists.
        if (ms_initialActions == null)
		{
			ms_initialActions = new List<Action>();
		}

		ms_initialActions.Add(initialAction);
	}

	public static void ClearInitialActions()
	{
		ms_initialActions = null;
	}

	internal TestComponentResult FindAssociatedComponentResult(ComponentRef componentRef)
	{
		// Scans every component result with no early exit, so the last match wins; returns null
		// with no run or no match.
		TestComponentResult findComponentResult = null;
		if (testResult != null)
		{
			testResult.ForEachComponentResult(
				delegate(TestComponentResult currComponentResult)
				{
					if (currComponentResult.testComponentDesc.componentRef == componentRef)
					{
						findComponentResult = currComponentResult;
					}
				}
			);
		}

		return findComponentResult;
	}
	
	internal void ForEachCurrentSceneComponentTest(Action<TestComponentResult> lambda)
	{
		if (m_testResult != null)
		{
			m_testResult.ForEachComponentTest(lambda);
		}
	}
}

} // namespace Testomatic
