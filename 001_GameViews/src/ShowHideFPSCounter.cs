/*
 * Registers console commands that show, hide or toggle an FPS counter component on the main
 * camera's object; whether it is shown is judged only by that component being present.
 */
using UnityEngine;

using Opencoding.CommandHandlerSystem;

public class ShowHideFPSCounter : MonoBehaviour 
{
    public bool IsShowingFPS () 
    {
        return GetFPSCounter () != null;
    }

    [Opencoding.CommandHandlerSystem.CommandHandler(Description="Show Frames Per Second counter")]
    public void ShowFPS () 
    {
        ShowFPS (true);
    }

    [Opencoding.CommandHandlerSystem.CommandHandler(Description="Hide Frames Per Second counter")]
    public void HideFPS () 
    {
        ShowFPS (false);
    }

    [Opencoding.CommandHandlerSystem.CommandHandler(Description="Toggles showing and hiding the Frames Per Second counter")]
    public void ToggleFPS () 
    {
        ShowFPS (!IsShowingFPS ());
    }

    /// <summary>
    /// Compares the wanted state with the current one, so asking for the state already in place
    /// neither adds a second counter nor destroys anything.
    /// </summary>
    public void ShowFPS (bool shouldShow) 
    {
	    bool isAlreadyShowing = IsShowingFPS ();
	    if (shouldShow && !isAlreadyShowing) {
            GameObject cameraObj = GetCameraObj ();
            cameraObj.AddComponent<FPSCounter> ();
	    } else if (!shouldShow && isAlreadyShowing) {
            Destroy(GetFPSCounter ());
	    }
    }

    GameObject GetCameraObj () 
    {
        // Camera.main is looked up on every call, so the counter goes on whichever camera is main
        // at that moment.
        Camera mainCamera = Camera.main;
        GameObject cameraObj = mainCamera.gameObject;
        return cameraObj;
    }

    FPSCounter GetFPSCounter () 
    {
        FPSCounter fpsCounter = GetCameraObj ().GetComponent<FPSCounter> ();
        return fpsCounter;
    }

    void Awake () 
    {
        // Unregistered in OnDestroy so the command system keeps no handlers for a destroyed
        // object.
        CommandHandlers.RegisterCommandHandlers (this);
    }

    void OnDestroy () 
    {
        CommandHandlers.UnregisterCommandHandlers (this);
    }
}
