/*
 * Runs the startup splash as a state machine stepped by Update: wait for the animator to reach its
 * shown state, start loading the game scene additively, hold until the load is done and a minimum
 * time has passed, then start the fade out and destroy the object once the hidden state is
 * reached. Game time is frozen while the load runs.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
    public float	minFullyShownTime = 1.0f;

    public void Awake()
    {
        // Expects a child named Canvas holding a child named SplashScreen that carries the
        // Animator.
        GameObject uiPanel = gameObject.FindChildWithName("Canvas");

        GameObject splashScreen = uiPanel.FindChildWithName("SplashScreen");
        _animator = splashScreen.GetComponent<Animator>();

        Utils.Log("Splash screen " + this.GetFullName() + " beginning startup sequence");
        Utils.Log("Splash screen fade in begin...");
    }

	// Update is called once per frame
	public void Update () 
	{
        switch(state)
        {
            case State.FadeIn:      UpdateFadeIn();         break;
            case State.WaitForLoad: UpdateWaitForLoad();    break;
            case State.FadeOut:     UpdateFadeOut();        break;
            case State.Destroyed:                           break;
        }
	}

    void UpdateFadeIn()
    {
        if(isShown)
        {
            Utils.Log("Splash screen fade in complete, triggering async load of 'game' scene");
            // Time stays frozen until fade out starts, which is why the wait below counts unscaled
            // time.
            Time.timeScale = 0.0f;
            if(_levelLoadOperation == null)
            {
                _levelLoadOperation = Application.LoadLevelAdditiveAsync("Game");
            }
            state = State.WaitForLoad;
        }
    }

    void UpdateWaitForLoad()
    {
        _fullyShownTime += Time.unscaledDeltaTime;
        if(_levelLoadOperation != null && _levelLoadOperation.isDone)
        {
            Utils.Log("Game scene load complete.");
            // Clearing the operation is what marks the load as done for the check below.
            _levelLoadOperation = null;
        }

        // Both conditions must hold: with a 1 s minimum, a load done at 0.4 s fades out at 1 s,
        // and one done at 1.5 s fades out at once.
        if(_levelLoadOperation == null && _fullyShownTime >= minFullyShownTime)
        {
            Utils.Log("Splash screen begin fade out");
            _animator.SetBool(showPropertyNameHash, false);
            state = State.FadeOut;
            Time.timeScale = 1.0f;
        }
    }


    void UpdateFadeOut()
    {
        if(isHidden)
        {
            Utils.Log("Splash screen fade out complete, destroying self.");
            Destroy (gameObject);
            // Destroy takes effect at the end of the frame; the Destroyed state makes any further
            // Update do nothing.
            state = State.Destroyed;
        }
    }



    #region Private Implementation
    int currentAnimStateNameHash
    {
        // Only layer 0 is checked, by short state name.
        get { return _animator.GetCurrentAnimatorStateInfo (0).shortNameHash; }
    }

    bool isShown
    {
        get { return currentAnimStateNameHash == shownStateNameHash; }
    }

    bool isHidden
    {
        get { return currentAnimStateNameHash == hiddenStateNameHash; }
    }
    #endregion Private Implementation    

    #region Private Variables
    static readonly int showPropertyNameHash    = Animator.StringToHash ("Show");
    static readonly int shownStateNameHash      = Animator.StringToHash("Shown");
    static readonly int hiddenStateNameHash     = Animator.StringToHash("Hidden");

    enum State
    {
        FadeIn,
        WaitForLoad,
        FadeOut,
        Destroyed,
    }
    State           state = State.FadeIn;
    Animator        _animator;
    AsyncOperation  _levelLoadOperation;
    float           _fullyShownTime;
    #endregion Private Variables
}
