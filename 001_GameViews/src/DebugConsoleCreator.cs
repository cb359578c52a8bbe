/*
 * In debug builds, the first creator of the run instantiates the console under its own object and
 * keeps that object across scene loads; every later creator, and any in a non-debug build,
 * destroys its object.
 */
using UnityEngine;

public class DebugConsoleCreator : MonoBehaviour 
{
	void Awake () 
	{
        if(Debug.isDebugBuild && !_debugConsoleCreated)
        {
	        GameObject console = GameObject.Instantiate(debugConsolePrefab);
            GameObject.DontDestroyOnLoad(gameObject);
            console.transform.SetParentKeepingLocalTransform(gameObject.transform);
            _debugConsoleCreated = true;
            GameObject.Destroy (this);
        }
        else
        { // free resources
            GameObject.Destroy(gameObject);
        }
	}
    static bool _debugConsoleCreated = false;
    public GameObject debugConsolePrefab;
}
