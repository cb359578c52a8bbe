/*
 * Describes a single component test, the leaf of the description tree. It holds a reference to the
 * component under test, a back-reference to the owning game-object description and a GUID string
 * made at creation. Only the owning TestGameObjectDesc sets the back-reference, when it registers
 * this description, so descFullName works only after that registration.
 */
using UnityEngine;

namespace Testomatic
{
	[System.Serializable]
	public class TestComponentDesc : ScriptableObject, ITestDesc
	{
		// member variables
		[SerializeField] private TestGameObjectDesc		m_testGameObjectDesc;	// stored here for ease of access
		[SerializeField] private ComponentRef 			m_componentRef;
		[SerializeField] private string					m_guid;

		public TestGameObjectDesc testGameObjectDesc
		{
			get
			{
				return m_testGameObjectDesc;
			}

			internal set
			{
				m_testGameObjectDesc = value;
			}
		}

		public string descName
		{
			get
			{
				return componentRef.refName;
			}
		}

		public string descFullName
		{
			get
			{
				// Needs registration with a game-object description first; while the
				// back-reference is null this line throws.
				return testGameObjectDesc.descFullName + ":" + descName;
			}
		}

		public uint numTests 
		{
			get {
				return 1;
			}
		}

		public System.Guid guid
		{
			get
			{
				// Parses the stored string on every call; Create fills it from Guid.NewGuid, so it
				// is in a form this constructor accepts.
				return new System.Guid(m_guid);
			}
		}

		public bool GetIsValid()
		{
			bool bRetVal = true;

			// The parent is optional. It is checked without recursing and without testing its
			// components, since testing its components would call this method again.
			bRetVal = bRetVal && (m_testGameObjectDesc == null || m_testGameObjectDesc.GetIsValid(false, false));
			bRetVal = bRetVal && m_componentRef != null && m_componentRef.GetIsValid();
			
			bRetVal = bRetVal && m_guid != null && m_guid != string.Empty;
			
			return bRetVal;
		}

		internal ComponentRef componentRef
		{
			get
			{
				return m_componentRef;
			}

			private set
			{
				m_componentRef = value;
			}
		}

		internal static TestComponentDesc Create(ComponentRef inComponentRef)
		{
			InternalAssert.Assert(inComponentRef != null);

			var newInstance = ScriptableObject.CreateInstance<TestComponentDesc>();
			newInstance.componentRef 	= inComponentRef;
			newInstance.m_guid 			= System.Guid.NewGuid().ToString();

			InternalAssert.SlowAssert(()=> {return newInstance.GetIsValid();});

			return newInstance;
		}

		private void OnEnable()
		{
			hideFlags = HideFlags.DontSave ^ HideFlags.HideInHierarchy ^ HideFlags.NotEditable;

			// CreateInstance runs OnEnable before Create assigns the fields, so the check waits
			// until a component reference exists, for example after deserialization.
			if (m_componentRef != null) {
				InternalAssert.SlowAssert(()=> {return GetIsValid();});
			}
		}
	}
}
