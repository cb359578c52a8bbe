/*
 * Identifies a component by its type's full name and a GameObjectRef path, so the component can be
 * found again later. Create records both from a live component. The target property resolves the
 * path to a game object, resolves the stored type name across the loaded assemblies, and asks that
 * object for the component. Equality and hashing use only the type name and the path, so two
 * separate instances made from the same component compare equal.
 */
using System;
using UnityEngine;

namespace Testomatic
{
	[Serializable]
	internal class ComponentRef : ScriptableObject
	{
		[SerializeField] string m_typeName;
		[SerializeField] GameObjectRef m_gameObjectRef;
		#region public properties
		/// <summary>
		/// The type is looked up again on every read, and it is null if no loaded assembly defines
		/// that name.
		/// </summary>
		public System.Type type { get { return FindType(m_typeName); } 
			private set { m_typeName = value.FullName; }
		}		
		/// <summary>
		/// Type.GetType on its own only searches the calling assembly and mscorlib, so each loaded
		/// assembly is also asked in turn; the first match wins.
		/// </summary>
		static System.Type FindType(string typeName)
		{
			var t = System.Type.GetType(typeName);
			if (t != null) { return t; }
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = assembly.GetType(typeName);
				if (t != null) { return t; }
			}
			return null;
		}
		/// <summary>
		/// simple name of object that will be used to print object to user
		/// </summary>
		public string refName { get { return m_typeName; } }
		/// <summary>
		/// fullName of object that can be used to uniquely identify the ref
		/// </summary>
		public string fullRefName { get { return gameObjectRef.fullRefName + ":" + refName; } }
		/// <summary>
		/// If the path no longer resolves, the result is null. Otherwise GetComponent returns the
		/// first component of that type on the object.
		/// </summary>
		public Component target { get { 				
			return gameObjectRef.target ? gameObjectRef.target.GetComponent(type): null; } }
		public GameObjectRef gameObjectRef { get { return m_gameObjectRef; } }
		#endregion
		#region creation
		ComponentRef() { hideFlags = HideFlags.HideAndDontSave; }
		/// <summary>
		/// The component must be non-null, because its gameObject and GetType are read immediately.
		/// </summary>
		public static ComponentRef Create(Component component)
		{
			var ret = CreateInstance<ComponentRef>();
			ret.m_gameObjectRef = GameObjectRef.Create(component.gameObject);			
			// The private setter stores value.FullName, so refName later returns the
			// namespace-qualified type name.
			ret.type = component.GetType();

			InternalAssert.SlowAssert(() => ret.GetIsValid());
			return ret;
		}
		#endregion

		#region object stuff
		public override bool Equals(object obj)
		{
			return obj is ComponentRef && this == (ComponentRef)obj;
		}
		public override int GetHashCode()
		{
			return HashUtils.Combine(m_typeName.GetHashCode(), m_gameObjectRef.GetHashCode());
		}
		public bool GetIsValid()
		{

			var ret = true;

			ret = m_typeName != null && m_typeName != string.Empty;
			ret &= m_gameObjectRef != null && m_gameObjectRef.GetIsValid();
			return ret;
		}
		#endregion

		#region operators
		public static bool operator ==(ComponentRef lhs, ComponentRef rhs)
		{
			if ((object)lhs == null && (object)rhs == null) { return true; }
			else if ((object)lhs == null || (object)rhs == null) { return false; }

			return (lhs.m_typeName == rhs.m_typeName
				&& lhs.m_gameObjectRef == rhs.m_gameObjectRef);
		}
		public static bool operator !=(ComponentRef lhs, ComponentRef rhs)
		{
			return !(lhs == rhs);
		}
		#endregion
	}
}
