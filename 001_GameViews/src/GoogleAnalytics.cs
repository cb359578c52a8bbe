/*
 * Sets the Analytics default-enabled flag, here always true, before the base Awake runs.
 */
using UnityEngine;


public class GoogleAnalytics : Analytics
{
 
    protected override void Awake() 
    {
        Analytics.enabledByDefault = calcIsEnabledByDefault;
        base.Awake();
    }

    bool calcIsEnabledByDefault {
        get 
        {
            return (true);
        }
    }

}
