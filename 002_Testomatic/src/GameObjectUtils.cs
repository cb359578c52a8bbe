/*
 * Walks Unity's transform hierarchy to find a GameObject's parent, the scene roots, its children
 * and the components implementing a given interface, and builds "name[n]" unique names that tell
 * same-named siblings apart. GetUniqueName and GetChildFromUniqueName are inverses over the same
 * sibling list from FindChildGameObjects, in which a null parent stands for the scene roots. The
 * two methods agree only while the sibling order between the calls stays the same.
 */
namespace Testomatic
{

using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

internal static class GameObjectUtils
{
	// Last bracket syntax preceded by letters grouped has to be at the very end of the string
	private static string nameFormatRegEx = @"^(.*)\[([0-9]*)\]$";

	public static GameObject GetParent(GameObject gameObject)
	{
		// A root object has no parent transform, so roots get null here, which
		// FindChildGameObjects turns back into the root list.
		Transform parentTransform = gameObject.transform.parent;
		return parentTransform ? gameObject.transform.parent.gameObject : null;
	}

	public static InterfaceType GetComponentWhichImplements<InterfaceType>(GameObject gameObject) where InterfaceType : class
	{
		if (gameObject)
		{
			// The first component that casts to the interface is returned, in GetComponents order;
			// a null or destroyed object gives null.
			Component[] components = gameObject.GetComponents<Component>();
			foreach (Component component in components)
			{
				InterfaceType interfaceComponent = component as InterfaceType;
				if (interfaceComponent != null)
				{
					return interfaceComponent;
				}
			}
		}

		return null;
	}

	public static InterfaceType[] GetComponentsWhichImplement<InterfaceType>(GameObject gameObject) where InterfaceType : class
	{
		List<InterfaceType> foundComponents = new List<InterfaceType>();
		if (gameObject)
		{
			Component[] components = gameObject.GetComponents<Component>();
			foreach (Component component in components)
			{
				InterfaceType interfaceComponent = component as InterfaceType;
				if (interfaceComponent != null)
				{
					foundComponents.Add(interfaceComponent);
				}
			}
		}

		return foundComponents.ToArray();
	}

	public static GameObject[] FindRootGameObjects()
	{
		List<GameObject> rootGameObjects = new List<GameObject>();
		// Only parentless objects are kept, so each hierarchy appears once, through its top
		// object.
		object[] sceneGameObjects = Object.FindObjectsOfType(typeof(GameObject));
		foreach (object sceneGameObject in sceneGameObjects)
		{
			GameObject gameObject = sceneGameObject as GameObject;
			InternalAssert.Assert(gameObject != null);
			if (gameObject.transform.parent == null)
			{
				rootGameObjects.Add(gameObject);
			}
		}

		return rootGameObjects.ToArray();
	}

	public static GameObject[] FindChildGameObjects(GameObject parentObject)
	{
		// Null means "no parent", so the siblings of a root object are all the other roots.
		if (parentObject != null)
		{
			List<GameObject> childGameObjects = new List<GameObject>();

			Transform transform = parentObject.transform;
			foreach (Transform childTransform in transform)
			{
				GameObject childGameObject = childTransform.gameObject;
				childGameObjects.Add(childGameObject);
			}

			return childGameObjects.ToArray();
		}
		else
		{
			return FindRootGameObjects();
		}
	}

	public static string GetUniqueName(GameObject gameObject)
	{
		GameObject parentGameObject = GetParent(gameObject);
		GameObject[] siblingGameObjects = FindChildGameObjects(parentGameObject);

		// Counts the earlier siblings with the same name, so for siblings A, B, A, A (the target)
		// the result is "A[2]".
		int copy = 0;
		bool bFoundObject = false;
		foreach (GameObject siblingGameObject in siblingGameObjects)
		{
			// Instance IDs are compared because same-named siblings are exactly what has to be
			// told apart.
			if (siblingGameObject.GetInstanceID() == gameObject.GetInstanceID())
			{
				bFoundObject = true;
				break;
			}
			else if (siblingGameObject.name == gameObject.name)
			{
				copy += 1;
			}
		}

		InternalAssert.Assert(bFoundObject);
		return gameObject.name + "[" + copy + "]";
	}

	public static GameObject GetChildFromUniqueName(GameObject parentObject, string uniqueName)
	{
		Match regularExpressionMatch = Regex.Match(uniqueName, nameFormatRegEx);
		InternalAssert.Assert(regularExpressionMatch.Success);

		string baseName = regularExpressionMatch.Groups[1].Value;
		int copyNumber = System.Convert.ToInt32(regularExpressionMatch.Groups[2].Value);

		// Children are walked in the same order GetUniqueName used, so the nth match by name is
		// the same object.
		GameObject[] childGameObjects = FindChildGameObjects(parentObject);

		// NOTE: From testing, I found that Hierarchy view doesn't count child in loaded prefab (unless modified?)
		int currCopyNumber = 0;
		foreach (GameObject childGameObject in childGameObjects)
		{
			if (childGameObject.name == baseName)
			{
				if (currCopyNumber == copyNumber)
				{
					return childGameObject;
				}

				currCopyNumber += 1;
			}
		}

		// Null when fewer than copyNumber + 1 children carry the base name.
		return null;
	}

	public static string GetNameFromUniqueName(string uniqueName)
	{
		Match regularExpressionMatch = Regex.Match(uniqueName, nameFormatRegEx);
		InternalAssert.Assert(regularExpressionMatch.Success);

		string name = regularExpressionMatch.Groups[1].Value;
		return name;
	}
}

} // namespace Testomatic
