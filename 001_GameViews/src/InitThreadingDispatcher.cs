/*
 * Initializes the U3D threading Dispatcher when Unity wakes this component.
 */
using UnityEngine;
using U3D.Threading;

public class InitThreadingDispatcher : MonoBehaviour {
	void Awake()
	{
		U3D.Threading.Dispatcher.Initialize();
	}
}
