/*
 * Mirrors a TestGameObjectDesc subtree as a tree of results. Create walks the description once,
 * making one result per child game object and per component, so later registrations on the
 * description do not appear here. Only the component leaves store a state and a duration. Every
 * aggregate here is recomputed on each read by walking the subtree. CalculateTestState folds child
 * states into one state by a fixed priority, and the counting, state-rewriting and visiting
 * methods all reach down to the leaves.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Testomatic
{
	[System.Serializable]
	public class TestGameObjectResult : ScriptableObject, ITestResult
	{
		// member variables
		[SerializeField] private TestGameObjectDesc m_testGameObjectDesc;
		[SerializeField] private TestComponentResult[] m_testComponentResults;
		[SerializeField] private TestGameObjectResult[] m_testGameObjectResults;

		public ITestDesc desc
		{
			get
			{
				return testGameObjectDesc;
			}
		}

		public string resultDescription
		{
			get
			{
				return testGameObjectDesc.descName + " (" + testState.ToString() + ")";
			}
		}

		public string resultExtraDescription
		{
			get
			{
				return testState.ToString() + " in " + testDurationInSeconds.ToString("N2") + " seconds.";
			}
		}

		public string resultFullDescription
		{
			get
			{
				// Joins the name-and-state text directly with the state-and-duration text.
				return resultDescription + resultExtraDescription;
			}
		}

		public TestState testState
		{
			get
			{
				// Collects child game-object states, then this node's components; the fold in
				// CalculateTestState gives the same result in any order.
				List<TestState> testStates = new List<TestState>();
				foreach (var testGameObjectResult in testGameObjectResults) {
					testStates.Add(testGameObjectResult.testState);
				}
				foreach (var testComponentResult in testComponentResults) {
					testStates.Add(testComponentResult.testState);
				}

				return CalculateTestState(testStates.ToArray());
			}
		}

		public float testDurationInSeconds
		{
			get
			{
				// Takes the longest child duration rather than the sum; for example, 1.5 and 3.0
				// give 3.0, and a node with no children gives 0.
				float testDurationInSeconds = 0.0f;
				foreach (var testGameObjectResult in testGameObjectResults) {
					testDurationInSeconds = Mathf.Max(testDurationInSeconds, testGameObjectResult.testDurationInSeconds);
				}
				foreach (var testComponentResult in testComponentResults) {
					testDurationInSeconds = Mathf.Max(testDurationInSeconds, testComponentResult.testDurationInSeconds);
				}

				return testDurationInSeconds;
			}
		}

		public bool isFinished
		{
			get 
			{
				// Under the aggregate rules, a Running, Pending or Cancelled leaf below leaves
				// this node unfinished, unless a higher-priority state decides.
				return TestComponentResult.IsStateFinished(testState);
			}
		}
	
		public TestGameObjectDesc testGameObjectDesc
		{
			get
			{
				return m_testGameObjectDesc;
			}
			
			private set
			{
				m_testGameObjectDesc = value;
			}
		}

		public TestComponentResult[] testComponentResults
		{
			get
			{
				return m_testComponentResults;
			}
			
			private set
			{
				m_testComponentResults = value;
			}
		}

		public TestGameObjectResult[] testGameObjectResults
		{
			get
			{
				return m_testGameObjectResults;
			}
			
			private set
			{
				m_testGameObjectResults = value;
			}
		}

		/// <summary>
		/// Visits child subtrees before this node's own components; ForEachComponentTest uses the
		/// reverse order.
		/// </summary>
		public void ForEachComponentResult(System.Action<TestComponentResult> lambdaFunc)
		{
			foreach (var testGameObjectResult in testGameObjectResults) {
				testGameObjectResult.ForEachComponentResult(lambdaFunc);
			}
			foreach (var testComponentResult in testComponentResults) {
				lambdaFunc.Invoke(testComponentResult);
			}
		}

		/// <summary>
		/// Counts only component leaves; game-object nodes are never counted, even when their
		/// computed state matches.
		/// </summary>
		public uint GetNumTestsInState(TestState testState)
		{
			uint numTests = 0;

			foreach (var testGameObjectResult in testGameObjectResults) {
				numTests += testGameObjectResult.GetNumTestsInState(testState);
			}
			foreach (var testComponentResult in testComponentResults) {
				if (testComponentResult.testState == testState) {
					numTests++;
				}
			}

			return numTests;
		}

		/// <summary>
		/// Rewrites matching leaf states only; the aggregate states follow on the next read because
		/// they are computed.
		/// </summary>
		public void SetTestsInStateToNewState(TestState origTestState, TestState newTestState) 
		{
			foreach (var testGameObjectResult in testGameObjectResults) {
				testGameObjectResult.SetTestsInStateToNewState(origTestState, newTestState);
			}
			foreach (var testComponentResult in testComponentResults) {
				testComponentResult.SetTestsInStateToNewState(origTestState, newTestState);
			}
		}

		public System.Guid guid
		{
			get
			{
				return testGameObjectDesc.guid;
			}
		}

		public System.Guid[] guids
		{
			get
			{
				var guidList = new List<System.Guid>();

				// Same order as the description's fullNames: own GUID, then child subtrees, then
				// components. All of these are the descriptions' GUIDs.
				guidList.Add(guid);

				foreach (var testGameObjectResult in testGameObjectResults) {
					guidList.AddRange(testGameObjectResult.guids);
				}
				foreach (var testComponentResult in testComponentResults) {
					guidList.Add(testComponentResult.guid);
				}

				return guidList.ToArray();
			}
		}

		public bool GetIsValid()
		{
			bool bRetVal = true;

			bRetVal = bRetVal && m_testGameObjectDesc != null;
			bRetVal = bRetVal && m_testComponentResults != null;
			bRetVal = bRetVal && m_testGameObjectResults != null;

			if (bRetVal) {
				bRetVal = bRetVal && m_testGameObjectDesc.GetIsValid();
				foreach (var testComponentResult in m_testComponentResults) {
					bRetVal = bRetVal && testComponentResult != null;
					bRetVal = bRetVal && testComponentResult.GetIsValid();
				}
				foreach (var testGameObjectResult in m_testGameObjectResults) {
					// Unity's implicit bool on Object is false for null or destroyed instances.
					bRetVal = bRetVal && testGameObjectResult;
					bRetVal = bRetVal && testGameObjectResult.GetIsValid();
				}
			}		

			return bRetVal;
		}

		internal static TestGameObjectResult Create(TestGameObjectDesc inTestGameObjectDesc)
		{
			InternalAssert.Assert(inTestGameObjectDesc != null);

			var newInstance = ScriptableObject.CreateInstance<TestGameObjectResult>();
			newInstance.testGameObjectDesc = inTestGameObjectDesc;

			List<TestGameObjectResult> testGameObjectResults = new List<TestGameObjectResult>();
			foreach (var testGameObjectDesc in inTestGameObjectDesc.testGameObjectDescs) {
				// Recurses for each child description, so the result tree has the same shape as
				// the description tree.
				testGameObjectResults.Add(Create(testGameObjectDesc));
			}

			List<TestComponentResult> testComponentResults = new List<TestComponentResult>();
			foreach(var testComponentDesc in inTestGameObjectDesc.testComponentDescs) {
				testComponentResults.Add(TestComponentResult.Create(testComponentDesc));
			}
			// Both arrays are assigned before the check, since GetIsValid fails while either is
			// null.
			newInstance.testComponentResults = testComponentResults.ToArray();
			newInstance.testGameObjectResults = testGameObjectResults.ToArray();

			InternalAssert.SlowAssert(()=> {return newInstance.GetIsValid();});
			return newInstance;
		}

		/// <summary>
		/// Priority is Running over Failed over Pending over Passed. Disabled, Cancelled and
		/// TimedOut are only counted. Passed and any unlisted state have no case and leave the
		/// aggregate unchanged.
		/// </summary>
		internal static TestState CalculateTestState(TestState[] subTestStates)
		{
			TestState aggrTestState = TestState.Passed;
			uint uNumDisabled = 0;
			uint uNumCancelled = 0;
			uint uNumTimedOut = 0;

			foreach (var subTestState in subTestStates) {
				switch (subTestState)
				{
				case TestState.Failed:
					if (aggrTestState != TestState.Running) {
						aggrTestState = TestState.Failed;
					}
					break;
				case TestState.Running:
					aggrTestState = TestState.Running;
					break;
				case TestState.Disabled:
					++uNumDisabled;
					break;
				case TestState.Pending:
					if (aggrTestState == TestState.Passed) {
						aggrTestState = TestState.Pending;
					}
					break;
				case TestState.Cancelled:
					++uNumCancelled;
					break;
				case TestState.TimedOut:
					++uNumTimedOut;
					break;
				}
			}

			// The counts matter only when nothing outranked Passed. All Disabled gives Disabled;
			// otherwise any Cancelled gives Cancelled; otherwise any TimedOut gives TimedOut. For
			// example, [Passed, TimedOut] gives TimedOut, [Failed, Cancelled] gives Failed,
			// [Disabled, Passed] gives Passed, and an empty array gives Passed.
			if (aggrTestState == TestState.Passed && subTestStates.Length > 0) {
				if (uNumDisabled == subTestStates.Length) {
					return TestState.Disabled;
				} else if (uNumCancelled > 0) {
					return TestState.Cancelled;
				} else if (uNumTimedOut > 0) {
					return TestState.TimedOut;
				}
			}

			return aggrTestState;
		}

		internal void ForEachComponentTest(System.Action<TestComponentResult> lambda)
		{
			foreach (var testComponentResult in testComponentResults) {
				lambda.Invoke(testComponentResult);
			}
			foreach (var testGameObjectResult in testGameObjectResults) {
				testGameObjectResult.ForEachComponentTest(lambda);
			}
		}

		private void OnEnable()
		{
			hideFlags = HideFlags.DontSave ^ HideFlags.HideInHierarchy ^ HideFlags.NotEditable;

			// Skips the check on a fresh CreateInstance, whose arrays are not yet assigned.
			if (m_testComponentResults != null || m_testGameObjectResults != null) {
				InternalAssert.SlowAssert(()=> {return GetIsValid();});
			}
		}
	}
}
