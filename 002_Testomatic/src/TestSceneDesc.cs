/*
 * Describes one test scene by name and holds the descriptions of its root game objects; deeper
 * objects hang from those through their own child lists. Registering an object here sets its
 * scene, and the game-object scene setter pushes that scene through the object's subtree. Counts,
 * name lists and validity all walk the tree from these roots. A GUID string made in Create
 * identifies the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Testomatic
{
	[System.Serializable]
	public class TestSceneDesc : ScriptableObject, ITestDesc
	{
		// member variables
		[SerializeField] private string m_testSceneName;
		[SerializeField] private List<TestGameObjectDesc> m_testGameObjectDescs;		// first level test game objects only
		[SerializeField] private string	m_guid;

		public string descName
		{
			get
			{
				return m_testSceneName;
			}
		}

		public string descFullName
		{
			get
			{
				// For example, a scene named Level1 holding 3 tests gives "Level1 (3 test(s))".
				return descName + " (" + numTests.ToString() + " test(s))";
			}
		}

		public ReadOnlyCollection<TestGameObjectDesc> testGameObjectDescs
		{
			get
			{
				return m_testGameObjectDescs.AsReadOnly();
			}
		}

		public bool hasTests
		{
			get
			{
				// Looks only at whether any root object exists, so one object with no components
				// makes this true while numTests is 0.
				return testGameObjectDescs.Count > 0;
			}
		}

		public uint numTests
		{
			get
			{
				uint numTests = 0;
				foreach (var testGameObjectDesc in testGameObjectDescs) {
					numTests += testGameObjectDesc.numTests;
				}

				return numTests;
			}
		}

		public string[] fullNames
		{
			get
			{
				List<string> fullNamesList = new List<string>();

				// Starts with the bare scene name, not descFullName, then each root's names depth
				// first.
				fullNamesList.Add(descName);

				foreach (var testGameObjectDesc in testGameObjectDescs) {
					fullNamesList.AddRange(testGameObjectDesc.fullNames);
				}

				return fullNamesList.ToArray();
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
			return GetIsValid(true);
		}

		/// <summary>
		/// With false, children are only checked to be non-null and to point back here. This lets a
		/// game object check its scene without recursing into itself.
		/// </summary>
		public bool GetIsValid(bool isTestGameObjects)
		{
			bool bRetVal = true;

			bRetVal = m_testSceneName != null;
			bRetVal = bRetVal && m_testGameObjectDescs != null;
			bRetVal = bRetVal && m_guid != null && m_guid != string.Empty;
			if (bRetVal) {
				foreach(var testGameObjectDesc in m_testGameObjectDescs) {
					bRetVal = bRetVal && testGameObjectDesc != null;
					bRetVal = bRetVal && testGameObjectDesc.testSceneDesc == this;
					if (isTestGameObjects)
					{
						bRetVal = bRetVal && testGameObjectDesc.GetIsValid();
					}
				}
			}

			return bRetVal;
		}

		internal static TestSceneDesc Create(string inTestSceneName)
		{
			InternalAssert.Assert(inTestSceneName != null);
			var newInstance = ScriptableObject.CreateInstance<TestSceneDesc>();
			newInstance.m_testSceneName 		= inTestSceneName;
			newInstance.m_testGameObjectDescs 	= new List<TestGameObjectDesc>();
			newInstance.m_guid 					= System.Guid.NewGuid().ToString();

			// The name, list and GUID are set before this check, because GetIsValid fails while
			// any is null.
			InternalAssert.SlowAssert(()=> {return newInstance.GetIsValid();});

			return newInstance;
		}

		internal void RegisterTestGameObjectDesc(TestGameObjectDesc testGameObjectDesc)
		{
			InternalAssert.Assert(testGameObjectDesc != null);
			InternalAssert.Assert(testGameObjectDesc.testSceneDesc == null);
			// Only parentless objects may be roots; children attach through their parent's
			// RegisterTestGameObjectDesc instead.
			InternalAssert.Assert(testGameObjectDesc.parentGameObjectDesc == null);
			InternalAssert.Assert(!m_testGameObjectDescs.Contains(testGameObjectDesc));
			
			// The setter spreads this scene through the object's whole subtree.
			testGameObjectDesc.testSceneDesc = this;
			
			m_testGameObjectDescs.Add(testGameObjectDesc);
		}

		internal void UnregisterTestGameObjectDesc(TestGameObjectDesc testGameObjectDesc)
		{
			InternalAssert.Assert(testGameObjectDesc != null);
			InternalAssert.Assert(testGameObjectDesc.testSceneDesc == this);
			InternalAssert.Assert(testGameObjectDesc.parentGameObjectDesc == null);
			InternalAssert.Assert(m_testGameObjectDescs.Contains(testGameObjectDesc));
			
			// Clears the scene through the detached subtree too.
			testGameObjectDesc.testSceneDesc = null;
			
			m_testGameObjectDescs.Remove(testGameObjectDesc);
		}

		private void OnEnable()
		{
			hideFlags = HideFlags.DontSave ^ HideFlags.HideInHierarchy ^ HideFlags.NotEditable;

			// Skips the check on a fresh CreateInstance, whose list is not yet assigned.
			if (m_testGameObjectDescs != null) {
				InternalAssert.SlowAssert(()=> {return GetIsValid();});
			}
		}
	}
}
