// Stand-in for UnityEngine.Transform: the hierarchy (parent, ordered children) and the local pose with its world maths.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[EngineState] Transform _parent;
		[EngineState] internal readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// Plain fields, so one member can be set in place (localPosition.x = 1f); in Unity these
		/// are properties returning copies, where that line doesn't compile.
		/// </summary>
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}

		public Transform root
		{
			get { return _parent != null ? _parent.root : this; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// Walks a copy of the child list, so children reparented during the loop are still visited
		/// in the old order; Unity's enumerator reads the live children by index.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		/// <summary>The direct child with this name, or the descendant at this "a/b" path; inactive ones too.</summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				current = current.children.Find(c => c.name == part);
				if (current == null)
					return null;
			}
			return current;
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		/// <summary>Moves under p (null: a root) as its last child; worldPositionStays keeps the world pose.</summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent)
				return;
			for (Transform t = p; t != null; t = t._parent)
				if (t == this)
					throw new InvalidOperationException("A transform can't be parented under itself or a descendant.");
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			Transform oldParent = _parent;
			oldParent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			Lifecycle.ActiveChanged(gameObject, wasActive);
			if (oldParent != null && oldParent.gameObject.activeInHierarchy)
				Lifecycle.SendToActive(oldParent.gameObject, "OnTransformChildrenChanged");
			if (p != null && p.gameObject.activeInHierarchy)
				Lifecycle.SendToActive(p.gameObject, "OnTransformChildrenChanged");
		}

		/// <summary>
		/// A root always gives 0 here, and SetSiblingIndex ignores roots, where Unity orders the
		/// roots of a scene as well.
		/// </summary>
		public int GetSiblingIndex()
		{
			return _parent != null ? _parent.children.IndexOf(this) : 0;
		}

		public void SetSiblingIndex(int index)
		{
			if (_parent == null)
				return;
			_parent.children.Remove(this);
			_parent.children.Insert(Math.Max(0, Math.Min(index, _parent.children.Count)), this);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public Vector3 position
		{
			get { return _parent != null ? _parent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = _parent != null ? _parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return _parent != null ? _parent.rotation * localRotation : localRotation; }
			set { localRotation = _parent != null ? Quaternion.Inverse(_parent.rotation) * value : value; }
		}

		public Vector3 lossyScale
		{
			get { return _parent != null ? Vector3.Scale(_parent.lossyScale, localScale) : localScale; }
		}

		/// <summary>
		/// forward, up and right are read-only here; in Unity they can also be set.
		/// </summary>
		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
			return _parent != null ? _parent.TransformPoint(local) : local;
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = _parent != null ? _parent.InverseTransformPoint(point) : point;
			Vector3 unrotated = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(Divide(unrotated.x, localScale.x), Divide(unrotated.y, localScale.y), Divide(unrotated.z, localScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		/// <summary>Turns by angle degrees about axis, given in world or local space.</summary>
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
			else
				rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero)
				rotation = Quaternion.LookRotation(direction, worldUp);
		}

		static float Divide(float a, float b)
		{
			return b != 0f ? a / b : 0f;
		}

		/// <summary>AddComponent of a Transform type: a RectTransform takes the place of the plain Transform.</summary>
		internal static Transform Replace(GameObject go, Type type)
		{
			Transform old = go.transform;
			if (type.IsInstanceOfType(old))
				return old;
			var replacement = (Transform)Activator.CreateInstance(type, true);
			replacement.gameObjectField = go;
			replacement.awoken = old.awoken;
			replacement.enabledNotified = old.enabledNotified;
			replacement.localPosition = old.localPosition;
			replacement.localRotation = old.localRotation;
			replacement.localScale = old.localScale;
			replacement._parent = old._parent;
			replacement.children.AddRange(old.children);
			foreach (Transform child in old.children)
				child._parent = replacement;
			if (old._parent != null)
				old._parent.children[old._parent.children.IndexOf(old)] = replacement;
			go.components[0] = replacement;
			Lifecycle.Register(replacement);
			old.destroyed = true;
			return replacement;
		}

		/// <summary>Used by Instantiate: links a copied child under its copied parent.</summary>
		internal void AttachCopy(Transform copyParent)
		{
			_parent = copyParent;
			copyParent.children.Add(this);
		}
	}
}
