/*
 * Holds the outcome of one component test: its state, a reason text, its duration and an optional
 * completion file line, linked to the TestComponentDesc it was made from. Setters are internal, so
 * code in this assembly writes results and outside callers only read them. The GUID comes from the
 * description, so a result and its description share one GUID. TestGameObjectResult builds these
 * leaves and aggregates their states and durations.
 */
using UnityEngine;

namespace Testomatic
{
	[System.Serializable]
	public class TestComponentResult : ScriptableObject, ITestResult
	{
		// member variables
		[SerializeField] private TestComponentDesc m_testComponentDesc;
		[SerializeField] private string m_resultDescription = string.Empty;
		[SerializeField] private TestState m_testState;
		[SerializeField] private TextFileLineRef m_testCompletionFileLine;
		[SerializeField] private float m_testDurationInSeconds;

		public TestComponentDesc testComponentDesc
		{
			get
			{
				return m_testComponentDesc;
			}
			
			private set
			{
				m_testComponentDesc = value;
			}
		}

		public ITestDesc desc
		{
			get
			{
				return testComponentDesc;
			}
		}

		public string resultString
		{
			get
			{
				// For example, a component whose refName is Mover and that passed gives "Mover
				// (Passed)".
				return testComponentDesc.descName + " (" + testState.ToString() + ")";
			}
		}

		public string resultDescription
		{
			get
			{
				return m_resultDescription;
			}

			internal set
			{
				// Stores null as empty, so the getter never returns null.
				m_resultDescription = value == null ? string.Empty : value;
			}
		}

		public string resultFullDescription
		{
			get
			{
				// N2 gives two decimals, so 1.5 renders as 1.50, with separators taken from the
				// current culture.
				return testComponentDesc.descFullName + " Reason: " + resultDescription + " Duration: " + testDurationInSeconds.ToString("N2") + " seconds.";
			}
		}

		public TestState testState
		{
			get
			{
				return m_testState;
			}
			
			internal set
			{
				m_testState = value;
			}
		}

		public TextFileLineRef testCompletionFileLine
		{
			get
			{
				// Returns a fresh default reference rather than null when none is stored.
				if (m_testCompletionFileLine != null) {
					return m_testCompletionFileLine;
				} else {
					return new TextFileLineRef();
				}
			}

			internal set
			{
				// Both null and refs whose isValid is false are stored as null, so the getter
				// falls back to a default instance for them.
				if (value == null || (value != null && !value.isValid)) {
					m_testCompletionFileLine = null;
				} else {
					m_testCompletionFileLine = value;
				}
			}
		}

		public float testDurationInSeconds
		{
			get
			{
				return m_testDurationInSeconds;
			}

			internal set
			{
				m_testDurationInSeconds = value;
			}
		}

		public bool isFinished
		{
			get 
			{
				return IsStateFinished(testState);
			}
		}

		/// <summary>
		/// Changes the state only when it currently equals origTestState; TestGameObjectResult
		/// calls this on each leaf.
		/// </summary>
		public void SetTestsInStateToNewState(TestState origTestState, TestState newTestState) 
		{
			if (testState == origTestState) {
				testState = newTestState;
			}
		}

		public System.Guid guid
		{
			get
			{
				return testComponentDesc.guid;
			}
		}

		public bool GetIsValid()
		{
			return m_testComponentDesc != null && m_testComponentDesc.GetIsValid();
		}

		internal static TestComponentResult Create(TestComponentDesc inTestComponentDesc)
		{
			InternalAssert.Assert(inTestComponentDesc != null);

			var newInstance = ScriptableObject.CreateInstance<TestComponentResult>();
			newInstance.testComponentDesc = inTestComponentDesc;

			InternalAssert.SlowAssert(()=> {return newInstance.GetIsValid();});
			return newInstance;
		}

		/// <summary>
		/// Passed, Disabled, Failed and TimedOut count as finished; Cancelled, Running, Pending and
		/// any other state do not.
		/// </summary>
		internal static bool IsStateFinished(TestState inTestState)
		{
			switch(inTestState) {
				case TestState.Passed:
				case TestState.Disabled:
				case TestState.Failed:
				case TestState.TimedOut:
					return true;
				default:
					return false;
			}
		}

		private void OnEnable()
		{
			hideFlags = HideFlags.DontSave ^ HideFlags.HideInHierarchy ^ HideFlags.NotEditable;

			// Skips the check on a fresh CreateInstance, whose description is not yet assigned.
			if (m_testComponentDesc != null) {
				InternalAssert.SlowAssert(()=> {return GetIsValid();});
			}
		}
	}
}
