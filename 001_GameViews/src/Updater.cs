/*
 * Runs an action every frame on a hidden GameObject; clearing the action makes the next Update
 * destroy that object instead.
 */
using UnityEngine;

public class Updater : MonoBehaviour
{
	private System.Action updateAction;

	// Static functions:

	public static Updater CreateUpdater( string name, System.Action updateAction )
	{
		GameObject newGameObject = new GameObject( "Updater_" + name );
		newGameObject.hideFlags = HideFlags.HideAndDontSave;
		Updater newUpdater = newGameObject.AddComponent<Updater>();
		newUpdater.updateAction = updateAction;
		return newUpdater;
	}

	// Natural functions:

	public void DestroyUpdater()
	{
		updateAction = null;
	}

	// Event handlers:

	void Update()
	{
		// Also reaches the destroy branch on the first frame when CreateUpdater was given a null
		// action.
		if ( updateAction != null )
			updateAction();
		else
			gameObject.DestroyOnMainThread();
	}
}
