/*
 * Builds a TestSceneDesc by walking each root GameObject depth-first. An object gets a
 * TestGameObjectDesc if it has iTestable components or children. Its children are registered into
 * that desc first, and the desc is attached to its parent or to the scene only if it then reports
 * tests.
 */
namespace Testomatic
{
using UnityEngine;

public static class TestFinder
{
	public static TestSceneDesc FindCurrentSceneTests(string currSceneName, GameObjectRef[] gameObjectFilter)
	{
		TestSceneDesc testSceneDesc = TestSceneDesc.Create(currSceneName);

		GameObject[] rootGameObjects = GameObjectUtils.FindRootGameObjects();
		foreach (GameObject gameObject in rootGameObjects)
		{
			InternalAssert.Assert(gameObject != null);	

			FindGameObjectTests(gameObject, testSceneDesc, gameObjectFilter, null);	
		}

		return testSceneDesc;
	}

	private static void FindGameObjectTests(GameObject gameObject, TestSceneDesc testSceneDesc, GameObjectRef[] gameObjectFilter, TestGameObjectDesc parentGameObjectTest)
	{
		InternalAssert.Assert(gameObject != null);
		InternalAssert.Assert(testSceneDesc != null);

		// Get test components.
		iTestable[] testableComponents = GameObjectUtils.GetComponentsWhichImplement<iTestable>(gameObject);
		// Leaf objects without testable components are skipped without creating a desc.
		if (testableComponents.LongLength > 0 || gameObject.transform.childCount > 0)
		{
			TestGameObjectDesc newTestGameObject = TestGameObjectDesc.Create(GameObjectRef.Create(gameObject));

			// Recurse through child transforms.
			foreach (Transform childTransform in gameObject.transform)
			{
				GameObject childGameObject = childTransform.gameObject;
				InternalAssert.Assert(childGameObject != null);

				FindGameObjectTests(childGameObject, testSceneDesc, gameObjectFilter, newTestGameObject);	
			}

			// The filter gates only this object's own components; each child is checked again in
			// its own recursion.
			if (GetShouldTestGameObject(gameObject, gameObjectFilter))
			{
				// Add test components.
				foreach (iTestable testableComponent in testableComponents)
				{
					Component component = testableComponent as Component;
					InternalAssert.Assert(component != null);

					TestComponentDesc newTestComponent = TestComponentDesc.Create(ComponentRef.Create(component));
					newTestGameObject.RegisterTestComponentDesc(newTestComponent);
				}
			}

			// Descs reporting no tests are dropped, keeping empty branches out of the tree.
			if (newTestGameObject.numTests > 0)
			{
				if (parentGameObjectTest != null)
				{
					// GameObject is a child of a GameObject.
					parentGameObjectTest.RegisterTestGameObjectDesc(newTestGameObject);
				}
				else
				{
					// GameObject is a root GameObject in the scene.
					testSceneDesc.RegisterTestGameObjectDesc(newTestGameObject);
				}
			}
		}
	}

	/// <summary>
	/// An object passes if it or any ancestor is in the filter: with filter [Root], Root/A/B fails
	/// for B and A, then matches Root. A null filter passes everything; an empty array passes
	/// nothing.
	/// </summary>
	private static bool GetShouldTestGameObject(GameObject gameObject, GameObjectRef[] gameObjectFilter)
	{
		if (gameObjectFilter != null)
		{
			GameObjectRef currGameObjectRef = GameObjectRef.Create(gameObject);
			foreach (GameObjectRef filterGameObjectRef in gameObjectFilter)
			{
				if (currGameObjectRef == filterGameObjectRef)
				{
					return true;
				}
			}

			GameObject parentGameObject = GameObjectUtils.GetParent(gameObject);
			if (parentGameObject == null)
			{
				return false;
			}

			return GetShouldTestGameObject(parentGameObject, gameObjectFilter);
		}

		return true;
	}
}

} // namespace Testomatic
