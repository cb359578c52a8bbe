/*
 * Instantiates the Parse initialisation prefab only once per run, however many of these components
 * wake, hiding it and keeping it out of saved scenes.
 */
using UnityEngine;
using Parse;

public class ParseInitialiser : MonoBehaviour 
{
	public ParseInitializeBehaviour parseInitPrefab;
	public string applicationId;
	public string dotNetId;

	static bool _isParseInitialised = false;

	void Awake()
	{
	    if (!_isParseInitialised)
	    {
	        var newInit = Instantiate(parseInitPrefab);
	        var goInstance = newInit.gameObject;
	        goInstance.name = "ParseInitialiser";
	        goInstance.hideFlags = HideFlags.HideAndDontSave;
	        _isParseInitialised = true;
	    }
	}
}
