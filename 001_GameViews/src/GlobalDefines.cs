using UnityEngine;

/// <summary>
/// Global variables/defines/switches.
/// e.g. JDEBUG2_GMTK, can be used for ifdefs.
/// 	Don't do *massive* amounts of ifdefs in your code. Just don't be dumb, eh?
/// </summary>
public static class GlobalDefines {

    #if DEBUG && GMTK
	public static readonly bool debugDontUseUpJourneys = true;
    #else
	public static readonly bool debugDontUseUpJourneys = false;
    #endif

    #if DEBUG
    public static readonly bool testHash = false;
    #else
    public static readonly bool testHash = false;
    #endif

	public static readonly bool forceConverseAlwaysAvailable = false;
	
}
