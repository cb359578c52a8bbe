/*
 * Describes one game object in a test scene as a node of a tree. It owns lists of component
 * descriptions and child game-object descriptions, and keeps back-references to its parent node
 * and to the scene at the top. Create starts both lists empty, and the Register and Unregister
 * methods change them while setting or clearing the back-reference on the other side, so both
 * directions stay consistent. Test counts, name lists and validity are computed by walking the
 * tree, and GetIsValid checks that each child and component points back to this node.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Testomatic
{
	[System.Serializable]
	public class TestGameObjectDesc : ScriptableObject, ITestDesc
	{
		// member variables
		[SerializeField] private TestSceneDesc m_testSceneDesc;				// top-level element, stored here for ease of access
		[SerializeField] private GameObjectRef m_gameObjectRef;	
		[SerializeField] private List<TestComponentDesc> m_testComponentDescs;
		[SerializeField] private List<TestGameObjectDesc> m_testGameObjectDescs;
		[SerializeField] private TestGameObjectDesc m_parentGameObjectDesc;
		[SerializeField] private string	m_guid;

		public TestSceneDesc testSceneDesc
		{
			get
			{
				return m_testSceneDesc;
			}

			internal set
			{
				m_testSceneDesc = value;
				// Pushes the scene down the whole subtree, so only the node being attached needs
				// its scene set; needs the child list that Create allocates.
				foreach (var childTestGameObjectDesc in m_testGameObjectDescs) {
					childTestGameObjectDesc.testSceneDesc = value;
				}
			}
		}

		public string descName
		{
			get
			{
				return gameObjectRef.refName;
			}
		}

		public string descFullName
		{
			get
			{
				// Built from the scene name and the reference's own full name, not from the parent
				// chain; throws while no scene is set.
				return testSceneDesc.descName + ":" + gameObjectRef.fullRefName;
			}
		}

		public ReadOnlyCollection<TestComponentDesc> testComponentDescs
		{
			get
			{
				// A read-only view over the live list: callers see later registrations but cannot
				// edit the list.
				return m_testComponentDescs.AsReadOnly();
			}
		}

		public ReadOnlyCollection<TestGameObjectDesc> testGameObjectDescs
		{
			get
			{
				return m_testGameObjectDescs.AsReadOnly();
			}
		}

		public TestGameObjectDesc parentGameObjectDesc
		{
			get
			{
				return m_parentGameObjectDesc;
			}

			internal set
			{
				m_parentGameObjectDesc = value;
			}
		}

		public uint numTests 
		{
			get {
				// Each component is one test, plus every descendant's count; for example, two
				// components and one child holding three give 5.
				uint numTests = (uint)testComponentDescs.Count;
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
				// Order is this node's full name, then each child's names depth first, then this
				// node's own components.
				List<string> fullNamesList = new List<string>();

				fullNamesList.Add(descFullName);

				foreach (var testGameObjectDesc in testGameObjectDescs) {
					fullNamesList.AddRange(testGameObjectDesc.fullNames);
				}
				foreach (var testComponentDesc in testComponentDescs) {
					fullNamesList.Add(testComponentDesc.descFullName);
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

		public GameObject gameObject
		{
			get
			{
				return gameObjectRef.target;
			}
		}

		public bool GetIsValid()
		{
			return GetIsValid(true);
		}

		public bool GetIsValid(bool bRecurseDownChildren)
		{
			return GetIsValid(bRecurseDownChildren, true);
		}

		public bool GetIsValid(bool bRecurseDownChildren, bool bTestComponents)
		{
			bool bRetVal = true;

			// Checks the scene with GetIsValid(false), so the scene does not validate its game
			// objects and call back into this method.
			bRetVal = bRetVal && (m_testSceneDesc == null || m_testSceneDesc.GetIsValid(false));
			bRetVal = bRetVal && (m_gameObjectRef != null && m_gameObjectRef.GetIsValid());
			bRetVal = bRetVal && (m_testComponentDescs != null);
			bRetVal = bRetVal && (m_testGameObjectDescs != null);

			if (bRetVal) {
				foreach (var testComponentDesc in m_testComponentDescs) {
					// Each component must point back here. The component's own check tests this
					// node without components, so the mutual calls stop.
					bRetVal = bRetVal && testComponentDesc.testGameObjectDesc == this;
					if (bTestComponents)
					{
						bRetVal = bRetVal && testComponentDesc.GetIsValid();
					}
				}
				foreach (var testGameObjectDesc in m_testGameObjectDescs) {
					// Each child must share this node's scene and name this node as its parent.
					bRetVal = bRetVal && testGameObjectDesc.testSceneDesc == testSceneDesc;
					bRetVal = bRetVal && testGameObjectDesc.parentGameObjectDesc == this;
					if (bRecurseDownChildren)
					{
						bRetVal = bRetVal && testGameObjectDesc.GetIsValid();
					}
				}
				if (m_parentGameObjectDesc != null) {
					// Checks the parent without recursing down, so a recursive check of a child
					// does not bounce back. The call still walks up to the root.
					bRetVal = bRetVal && m_parentGameObjectDesc.GetIsValid(false);
				}
			}

			return bRetVal;
		}

		internal GameObjectRef gameObjectRef
		{
			get
			{
				return m_gameObjectRef;
			}

			private set
			{
				m_gameObjectRef = value;
			}
		}

		internal static TestGameObjectDesc Create(GameObjectRef inGameObjectRef)
		{
			InternalAssert.Assert(inGameObjectRef != null);
			var newInstance = ScriptableObject.CreateInstance<TestGameObjectDesc>();
			newInstance.gameObjectRef 	= inGameObjectRef;
			newInstance.m_testComponentDescs = new List<TestComponentDesc>();
			newInstance.m_testGameObjectDescs = new List<TestGameObjectDesc>();
			newInstance.m_guid 			= System.Guid.NewGuid().ToString();
			
			// The reference and both lists are set before this check, because GetIsValid fails
			// while any of them is null.
			InternalAssert.SlowAssert(()=> {return newInstance.GetIsValid();});

			return newInstance;
		}

		internal void RegisterTestComponentDesc(TestComponentDesc testComponentDesc)
		{
			InternalAssert.Assert(testComponentDesc != null);
			// The component must not be attached to any node; detach it from its old owner first.
			InternalAssert.Assert(testComponentDesc.testGameObjectDesc == null);
			InternalAssert.Assert(!m_testComponentDescs.Contains(testComponentDesc));

			testComponentDesc.testGameObjectDesc = this;

			m_testComponentDescs.Add(testComponentDesc);
		}

		internal void UnregisterTestComponentDesc(TestComponentDesc testComponentDesc)
		{
			InternalAssert.Assert(testComponentDesc != null);
			InternalAssert.Assert(testComponentDesc.testGameObjectDesc == this);
			InternalAssert.Assert(m_testComponentDescs.Contains(testComponentDesc));

			testComponentDesc.testGameObjectDesc = null;

			m_testComponentDescs.Remove(testComponentDesc);
		}

		internal void RegisterTestGameObjectDesc(TestGameObjectDesc testGameObjectDesc)
		{
			InternalAssert.Assert(testGameObjectDesc != null);
			// The child must have no parent, and its scene may be unset or already equal to this
			// node's scene.
			InternalAssert.Assert(testGameObjectDesc.parentGameObjectDesc == null);
			InternalAssert.Assert(testGameObjectDesc.testSceneDesc == null || testGameObjectDesc.testSceneDesc == testSceneDesc);
			InternalAssert.Assert(!m_testGameObjectDescs.Contains(testGameObjectDesc));

			testGameObjectDesc.parentGameObjectDesc = this;
			// The scene setter copies this node's scene through the child's whole subtree.
			testGameObjectDesc.testSceneDesc = testSceneDesc;

			m_testGameObjectDescs.Add(testGameObjectDesc);
		}

		internal void UnregisterTestGameObjectDesc(TestGameObjectDesc testGameObjectDesc)
		{
			InternalAssert.Assert(testGameObjectDesc != null);
			InternalAssert.Assert(testGameObjectDesc.parentGameObjectDesc == this);
			InternalAssert.Assert(testGameObjectDesc.testSceneDesc == testSceneDesc);
			InternalAssert.Assert(m_testGameObjectDescs.Contains(testGameObjectDesc));

			testGameObjectDesc.parentGameObjectDesc = null;
			// Clearing the scene also clears it through the detached subtree.
			testGameObjectDesc.testSceneDesc = null;

			m_testGameObjectDescs.Remove(testGameObjectDesc);
		}

		private void OnEnable()
		{
			hideFlags = HideFlags.DontSave ^ HideFlags.HideInHierarchy ^ HideFlags.NotEditable;

			// Skips validation on a fresh CreateInstance, where all three are still null.
			if (m_testComponentDescs != null || m_testGameObjectDescs != null || m_gameObjectRef != null) {
				InternalAssert.SlowAssert(()=> {return GetIsValid();});
			}
		}
	}
}
