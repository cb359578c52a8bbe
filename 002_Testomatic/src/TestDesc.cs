/*
 * Root of the description tree: it groups one or more scene descriptions under a fixed display
 * name. Its test count is the sum of its scenes' counts. Validity needs a non-null array in which
 * every scene is non-null and valid.
 */
using UnityEngine;

namespace Testomatic
{
	[System.Serializable]
	public class TestDesc : ScriptableObject, ITestDesc
	{
		// member variables
		[SerializeField] private string m_guid;
		[SerializeField] private TestSceneDesc[] 	m_testSceneDescs;

		public static TestDesc Create(TestSceneDesc inTestSceneDesc)
		{
			// Wraps the single scene in a one-element array and reuses the array overload.
			return Create(new TestSceneDesc[1]{inTestSceneDesc});
		}

		public static TestDesc Create(TestSceneDesc[] inTestDescs)
		{
			var newInstance = ScriptableObject.CreateInstance<TestDesc>();
			// Stores the caller's array itself, so later changes to that array show up here.
			newInstance.testSceneDescs	= inTestDescs;
			newInstance.m_guid 			= System.Guid.NewGuid().ToString();

			InternalAssert.SlowAssert(()=> {return newInstance.GetIsValid();});

			return newInstance;
		}

		public string descName
		{
			get
			{
				return "Testomatic Tests";
			}
		}

		public string descFullName
		{
			get
			{
				// For example, two scenes with 3 and 4 tests give "Testomatic Tests (7 test(s))".
				return "Testomatic Tests (" + numTests.ToString() + " test(s))";
			}
		}

		public TestSceneDesc[] testSceneDescs
		{
			get
			{
				return m_testSceneDescs;
			}

			private set
			{
				m_testSceneDescs = value;
			}
		}

		public uint numTests
		{
			get
			{
				uint uNumTests = 0;
				// Throws if the scene array is null, while GetIsValid reports that case as false
				// instead.
				foreach (var testSceneDesc in testSceneDescs) {
					uNumTests += testSceneDesc.numTests;
				}

				return uNumTests;
			}
		}

		public System.Guid guid
		{
			get
			{
				return new System.Guid(m_guid);
			}
		}

		public bool GetIsValid()
		{
			bool bRetVal = m_testSceneDescs != null;

			if (bRetVal) {
				foreach (var testSceneDesc in m_testSceneDescs)
				{
					bRetVal = bRetVal && testSceneDesc != null;
					bRetVal = bRetVal && testSceneDesc.GetIsValid();
				}
			}

			return bRetVal;
		}

		private void OnEnable()
		{
			hideFlags = HideFlags.DontSave ^ HideFlags.HideInHierarchy ^ HideFlags.NotEditable;

			if (m_testSceneDescs != null) {
				InternalAssert.SlowAssert(()=> {return GetIsValid();});
			}
		}
	}
}
