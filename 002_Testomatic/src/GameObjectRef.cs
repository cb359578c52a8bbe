/*
 * Identifies a game object by the ordered list of unique names along its parent chain, stored root
 * first. Create builds the list by walking up from the object through its parents. The target
 * property walks back down from the scene root, one name at a time. Equality, hashing and
 * fullRefName all derive from that list alone, so refs made from the same hierarchy position are
 * interchangeable.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Testomatic
{
	[Serializable]
	public class GameObjectRef : ScriptableObject
	{
		#region inspector fields
		[SerializeField] List<string> m_nameHierarchy;
		#endregion

		#region public properties
		/// <summary>
		/// Wraps the list afresh on each read, so callers cannot change the stored names through
		/// it.
		/// </summary>
		public ReadOnlyCollection<string> nameHierarchy { get { return new ReadOnlyCollection<string>(m_nameHierarchy); } }

		/// <summary>
		/// simple name of object that will be used to print object to user
		/// </summary>
		public string refName
		{
			get 
			{
				InternalAssert.Assert(m_nameHierarchy != null);
				// An empty hierarchy yields an empty string; otherwise the last, deepest entry is
				// converted back from its unique form.
				return m_nameHierarchy.Count > 0 ?
				            GameObjectUtils.GetNameFromUniqueName(m_nameHierarchy[m_nameHierarchy.Count - 1])
				            : string.Empty;
			}
		}
		/// <summary>
		/// name path name of object that can be used to uniquely identify the ref
		/// </summary>
		public string fullRefName { get { return CalculateFullName(); } }

		public GameObject target
		{
			get
			{

				GameObject ret = null;
				// Starts from null, meaning the scene root. If any level has no matching child,
				// the result is null rather than a partial match.
				foreach (var name in this.nameHierarchy)
				{
					ret = GameObjectUtils.GetChildFromUniqueName(ret, name);

					if (ret == null)
					{
						break;
					}
				}

				return ret;
			}
		}
		#endregion

		#region object stuff
		public override bool Equals(object obj)
		{
			return obj is GameObjectRef && this == (GameObjectRef)obj;
		}
		public override int GetHashCode()
		{
			// Combines the hashes in order, so [A,B] and [B,A] hash differently, matching the
			// ordered SequenceEqual in the == operator.
			var hash = 17;
			foreach (var name in m_nameHierarchy)
			{
				hash = hash * 31 + (name != null ? name.GetHashCode() : 0);
			}
			return hash;
		}
		public bool GetIsValid()
		{

			var ret = true;

			ret &= m_nameHierarchy != null;

			if (ret)
			{
				// An empty list passes. Only a null list, or a null or empty entry, makes the ref
				// invalid.
				foreach (var name in m_nameHierarchy)
				{
					ret = ret && name != null && name != string.Empty;
				}
			}
			return ret;
		}
		#endregion

		#region creation
		GameObjectRef() { hideFlags = HideFlags.HideAndDontSave; }
		public static GameObjectRef Create(GameObject gameObject)
		{
			var ret = CreateInstance<GameObjectRef>();
			ret.CalculateNameHierarchy(gameObject);
			
			InternalAssert.SlowAssert(() => ret.GetIsValid());
			return ret;
		}
		private void CalculateNameHierarchy(GameObject gameObject)
		{
			m_nameHierarchy = new List<string>();

			for (GameObject go = gameObject; go != null; go = GameObjectUtils.GetParent(go))
			{
				var newName = GameObjectUtils.GetUniqueName(go);

				// Inserting at the front while climbing produces a root-first order: for C under B
				// under A, the walk visits C, B, A and the list becomes [A,B,C].
				m_nameHierarchy.Insert(0, newName);
			}
		}
		private string CalculateFullName()
		{
			InternalAssert.Assert(nameHierarchy != null);

			string ret = string.Empty;
			var nameConnector = this.nameConnector;
			// Puts the connector only between entries, so [A,B,C] gives "A/B/C" and an empty list
			// gives an empty string.
			foreach (var name in nameHierarchy)
			{

				if (ret != string.Empty)
				{
					ret += nameConnector + name;
				}
				else
				{
					ret += name;
				}
			}

			return ret;
		}
		#endregion

		#region nameConnector
		internal string nameConnector { get { return "/"; } }
		#endregion

		#region operators
		public static bool operator ==(GameObjectRef lhs, GameObjectRef rhs)
		{
			if ((object)lhs == null && (object)rhs == null) { return true; }
			else if ((object)lhs == null || (object)rhs == null) { return false; }

			return (lhs.m_nameHierarchy.SequenceEqual(rhs.m_nameHierarchy));
		}
		public static bool operator !=(GameObjectRef lhs, GameObjectRef rhs)
		{
			return !(lhs == rhs);
		}
		#endregion
	}
}
