/*
 * Builds and queries a tree of test results that mirrors the tree of test descriptions: a
 * TestResult holds one TestSceneResult per scene description, and each scene result holds one
 * TestGameObjectResult per game object description. The static Create methods build results
 * top-down by walking the description tree. State, duration and test counts are read bottom-up by
 * asking each child and combining the answers. TestGameObjectResult.CalculateTestState folds child
 * states at both levels. Both result classes are hidden ScriptableObjects that run their
 * GetIsValid check on enable once fully built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace Testomatic
{
	[Serializable]
	public class TestResult : ScriptableObject, ITestResult
	{
		[SerializeField]
		private TestDesc		m_testDesc		= null;

		[SerializeField]
		private TestSceneResult[] m_testSceneResults = null;
	  
	  	// Make sure no other code in Unity3D tries to call the unnecesssary constructor of ScriptableObject!
		public TestResult()
	  	{
	  	}

		/// <summary>
		/// Walks the scene descriptions in order, so the scene result array lines up index for
		/// index with testSceneDescs, although GetIsValid checks only membership and not order.
		/// </summary>
		public static TestResult Create(TestDesc inTestDesc)
		{
			InternalAssert.Assert(inTestDesc != null);

			TestResult theTestResult	= ScriptableObject.CreateInstance<TestResult>();
			theTestResult.testDesc		= inTestDesc;
			
			var theSceneResults			= new List<TestSceneResult>();
			foreach (var eachSceneDesc in inTestDesc.testSceneDescs)
			{
				theSceneResults.Add(TestSceneResult.Create(eachSceneDesc));
			}
			theTestResult.testSceneResults	= theSceneResults.ToArray();
			
			InternalAssert.SlowAssert(() => theTestResult.GetIsValid());

			return theTestResult;
		}
		   
		/// <summary>
		/// Stores the given array reference as it is, without building a new array, so later
		/// changes the caller makes to that array show up here; the only check that each entry
		/// belongs to inTestDesc is the slow validity assert.
		/// </summary>
		public static TestResult Create(TestDesc inTestDesc, TestSceneResult[] inSceneResults)
		{
			InternalAssert.Assert(inTestDesc != null);
			InternalAssert.Assert(inSceneResults != null);
			
			TestResult theTestResult	= ScriptableObject.CreateInstance<TestResult>();
			theTestResult.testDesc		= inTestDesc;
			theTestResult.testSceneResults = inSceneResults;

			InternalAssert.SlowAssert(() => theTestResult.GetIsValid());

			return theTestResult;
		}

		#region ITestResult
		public ITestDesc	desc { get { return testDesc; } }

		public string		resultDescription { get { return testState.ToString(); } }
		/// <summary>
		/// The count comes from the description, so it reports how many tests were described, not
		/// how many reached a finished state.
		/// </summary>
		public string		resultFullDescription { get { return testState.ToString() + ", " + testDesc.numTests + " test(s) ran."; } }

		public TestSceneResult[] testSceneResults { get { return m_testSceneResults; } internal set { m_testSceneResults = value; } }

		/// <summary>
		/// Adds up the per-scene counts; a test with no scenes gives 0.
		/// </summary>
		public uint 		GetNumTestsInState(TestState testState)
		{
			uint theTotal									= 0;

			foreach (var eachSceneResult in testSceneResults)
			{
				theTotal									+= eachSceneResult.GetNumTestsInState(testState);
			}
			
			return theTotal;
		}

		/// <summary>
		/// Forwards the same pair of states to every scene, which forwards it to every game object,
		/// so one call rewrites the whole tree.
		/// </summary>
		public void 		SetTestsInStateToNewState(TestState origTestState, TestState newTestState)
		{
			foreach (var eachSceneResult in testSceneResults)
			{
				eachSceneResult.SetTestsInStateToNewState(origTestState, newTestState);
			}
		}
		#endregion

		public TestDesc		testDesc { get { return m_testDesc; } private set { m_testDesc = value; } }

		public TestState	testState
		{
			get
			{
				// The whole test's state comes from each scene's already folded state, run through
				// the same CalculateTestState rule that scenes use on their game objects.
				var theTestStates							= new List<TestState>();
			
				foreach (var eachSceneResult in testSceneResults)
				{
					theTestStates.Add(eachSceneResult.testState);
				}

				return TestGameObjectResult.CalculateTestState(theTestStates.ToArray());
			}
		}

		public float		testDurationInSeconds
		{
			get
			{
				// Scene durations are summed, unlike the scene level, which takes a maximum; for
				// example, scenes of 2.5 and 4.0 seconds give 6.5.
				float theTotalDuration						= 0;

				foreach (var eachSceneResult in testSceneResults)
				{
					theTotalDuration						+= eachSceneResult.testDurationInSeconds;
				}
				
				return theTotalDuration;
			}
		}

		/// <summary>
		/// Finished is read from the folded state, so it is true only when the combined state is
		/// one that IsStateFinished accepts.
		/// </summary>
		public bool			isFinished { get { return TestComponentResult.IsStateFinished(testState); } }

		public Guid			guid { get { return testDesc.guid; } }

		public bool			GetIsValid()
		{
			// The && chain short-circuits, so a null array, a null description or a null scene
			// entry is never dereferenced, and once any check fails the later ones are skipped.
			var theIsValid									= m_testSceneResults != null;
			theIsValid										= theIsValid && m_testDesc != null && m_testDesc.GetIsValid();

			if (theIsValid)
			{
				var theSceneDescs							= new ReadOnlyCollection<TestSceneDesc>(m_testDesc.testSceneDescs);
				foreach (var eachSceneResult in m_testSceneResults)
				{
					theIsValid								= theIsValid && eachSceneResult != null;
					theIsValid								= theIsValid && eachSceneResult.GetIsValid();
					// This is a membership test only: a scene result built from another test's
					// description fails it, but a duplicate or an absent scene does not.
					theIsValid								= theIsValid && theSceneDescs.Contains(eachSceneResult.testSceneDesc);
				}
			}

			return theIsValid;
		}

		private void		OnEnable()
		{
			// HideAndDontSave keeps these instances out of the hierarchy and out of saved scenes,
			// and Unity will not unload them as unused assets.
			hideFlags										= HideFlags.HideAndDontSave;

			if (m_testSceneResults != null)
			{
				// Only assert on enable if we've created all the data properly. Otherwise this enable is just
				// coming from Unity deserializing.
				InternalAssert.SlowAssert(() => GetIsValid());
			}
		}
	}

	[Serializable]
	public class TestSceneResult : ScriptableObject, ITestResult
	{
		[SerializeField]
		private TestSceneDesc	m_testSceneDesc	= null;

		[SerializeField]
		private TestGameObjectResult[] m_testGameObjectResults	= null;
	  
	  	// Make sure no other code in Unity3D tries to call the unnecesssary constructor of ScriptableObject!
		public TestSceneResult()
	  	{
	  	}

		/// <summary>
		/// Mirrors TestResult.Create one level down, with one game object result per game object
		/// description, in description order.
		/// </summary>
		public static TestSceneResult Create(TestSceneDesc inTestSceneDesc)
		{
			InternalAssert.Assert(inTestSceneDesc != null);

			TestSceneResult theTestSceneResult	= ScriptableObject.CreateInstance<TestSceneResult>();
			theTestSceneResult.testSceneDesc	= inTestSceneDesc;
			
			var theTestGameObjectResults		= new List<TestGameObjectResult>();
			foreach (var eachGameObjectDesc in inTestSceneDesc.testGameObjectDescs)
			{
				theTestGameObjectResults.Add(TestGameObjectResult.Create(eachGameObjectDesc));
			}
			theTestSceneResult.testGameObjectResults	= theTestGameObjectResults.ToArray();
			
			InternalAssert.SlowAssert(() => theTestSceneResult.GetIsValid());

			return theTestSceneResult;
		}
		
		#region ITestResult
		public ITestDesc	desc { get { return testSceneDesc; } }

		public TestSceneDesc testSceneDesc { get { return m_testSceneDesc; } private set { m_testSceneDesc = value; } }

		public string		resultDescription { get { return testSceneDesc.descName + " (" + testState.ToString() + ")"; } }
		public string		resultFullDescription { get { return testSceneDesc.descName + " (" + testState.ToString() + " with " + testSceneDesc.numTests + " test(s))"; } }
		/// <summary>
		/// "N2" gives two decimals with culture-specific group separators; for example, 3.14159
		/// seconds shows as "3.14".
		/// </summary>
		public string		resultExtraDescription { get { return testState.ToString() + " in " + testDurationInSeconds.ToString ("N2") + " seconds."; } }
		
		public TestState	testState
		{
			get
			{
				var theTestStates							= new List<TestState>();

				foreach (var eachGameObjectResult in testGameObjectResults)
				{
					theTestStates.Add(eachGameObjectResult.testState);
				}

				return TestGameObjectResult.CalculateTestState(theTestStates.ToArray());
			}
		}

		public float		testDurationInSeconds
		{
			get
			{
				// Takes the longest game object duration instead of the sum; for example, 1.2 and
				// 3.0 seconds give 3.0, and a scene with no game objects gives 0.
				float theMaxDurationInSeconds				= 0.0f;

				foreach (var eachGameObjectResult in testGameObjectResults)
				{
					theMaxDurationInSeconds					= Mathf.Max(theMaxDurationInSeconds, eachGameObjectResult.testDurationInSeconds);
				}

				return theMaxDurationInSeconds;
			}
		}

		public bool			isFinished { get { return TestComponentResult.IsStateFinished(testState); } }
		#endregion

		public TestGameObjectResult[] testGameObjectResults { get { return m_testGameObjectResults; } private set { m_testGameObjectResults = value; } }

		/// <summary>
		/// Passes the same delegate to every game object result in array order; how each game
		/// object visits its components is decided in TestGameObjectResult.
		/// </summary>
		public void 		ForEachComponentResult(Action<TestComponentResult> lambdaFunc)
		{
			foreach (var eachGameObjectResult in testGameObjectResults)
			{
				eachGameObjectResult.ForEachComponentResult(lambdaFunc);
			}
		}

		public uint 		GetNumTestsInState(TestState testState)
		{
			uint theTotal								= 0;

			foreach (var eachGameObjectResult in testGameObjectResults)
			{
				theTotal								+= eachGameObjectResult.GetNumTestsInState(testState);
			}
			
			return theTotal;
		}

		public void 		SetTestsInStateToNewState(TestState origTestState, TestState newTestState)
		{
			foreach (var eachGameObjectResult in testGameObjectResults)
			{
				eachGameObjectResult.SetTestsInStateToNewState(origTestState, newTestState);
			}
		}

		public Guid			guid { get { return testSceneDesc.guid; } }

		public Guid[]		guids
		{
			get
			{
				// The scene's own guid comes first, followed by each game object's guids in array
				// order, so the array is a depth-first flattening of this subtree.
				var theGuids						= new List<Guid>();

				theGuids.Add(guid);
				foreach (var eachGameObjectResult in testGameObjectResults)
				{
					theGuids.AddRange(eachGameObjectResult.guids);
				}

				return theGuids.ToArray();
			}
		}

		public bool			GetIsValid()
		{
			// Unlike TestResult.GetIsValid, this does not check that each game object result
			// belongs to this scene's description, only that it is present and valid.
			var theIsValid									= m_testSceneDesc != null && m_testSceneDesc.GetIsValid();
			theIsValid										= theIsValid && m_testGameObjectResults != null;
			if (theIsValid)
			{
				foreach (var eachTestGameObjectResult in m_testGameObjectResults)
				{
					theIsValid								= theIsValid && eachTestGameObjectResult != null;
					theIsValid								= theIsValid && eachTestGameObjectResult.GetIsValid();
				}
			}
			
			return theIsValid;
		}

		/// <summary>
		/// Uses the same traversal as ForEachComponentResult but calls ForEachComponentTest on each
		/// game object; only code in this assembly can call it.
		/// </summary>
		internal void		ForEachComponentTest(Action<TestComponentResult> lambda)
		{
			foreach (var eachGameObject in testGameObjectResults)
			{
				eachGameObject.ForEachComponentTest(lambda);
			}
		}

		private void OnEnable()
		{
			hideFlags										= HideFlags.HideAndDontSave;

			if (m_testGameObjectResults != null)
			{
				// Only assert on enable if we've created all the data properly. Otherwise this enable is just
				// coming from Unity deserializing.
				InternalAssert.SlowAssert(() => GetIsValid());
			}
		}
	}

	public interface ITestDesc
	{
		#region Properties
		string												descName { get; }
		string												descFullName { get; }

		uint												numTests { get; }

		Guid												guid { get; }
		#endregion
	}

	/// <summary>
	/// Explicit values keep each state's number fixed even if the members are reordered.
	/// </summary>
	public enum TestState
	{
		Pending						= 0,
		Disabled					= 1,
		Running						= 2,
		Passed						= 3,
		Failed						= 4,
		TimedOut					= 5,
		Cancelled					= 6,
	}

	/// <summary>
	/// Both TestResult and TestSceneResult implement this interface, so callers can read either
	/// level in the same way.
	/// </summary>
	public interface ITestResult
	{
		#region Properties
		ITestDesc											desc { get; }

		string												resultDescription { get; }
		string												resultFullDescription { get; }
		
		TestState											testState { get; }

		float												testDurationInSeconds { get; }

		bool												isFinished { get; }

		Guid												guid { get; }
		#endregion
	}
}
