/*
 * Swaps the system cursor for cursorTexture when the screen reports a DPI above minimumScreenDPI,
 * and restores the default cursor otherwise or when the component is disabled. The check runs on
 * enable and every frame, but the cursor is only set again when the DPI result differs from
 * hasLargeCursor, so the log and SetCursor calls happen on changes only.
 */
using UnityEngine;

public class CustomCursor : MonoBehaviour
{
    public Texture2D cursorTexture;
    public int minimumScreenDPI = 180;
    public Vector2 cursorHotspot = Vector2.zero;

    bool _hasLargeCursor = false;
    public bool hasLargeCursor
	{
		get
		{
			return _hasLargeCursor;
		}
		
		private set
		{
			_hasLargeCursor = value;
		}
	}

	void OnEnable()
	{
		UpdateCursor();
	}
	
	void OnDisable()
	{
		SetDefaultCursor();
	}
	
	void Update()
	{
		UpdateCursor();
	}
	
	void UpdateCursor()
	{
		// Unity reports a DPI of 0 when it cannot determine it, which counts here as a normal
		// screen.
		bool isBigScreen = Screen.dpi > minimumScreenDPI;
		
		if(isBigScreen != hasLargeCursor)
		{
			Utils.Log("Setup cursor for resolution: " + Screen.width + "x" + Screen.height + ". DPI: " + Screen.dpi);
			
			if(isBigScreen)
			{
				SetLargeCursor();
			}
			else
			{
				SetDefaultCursor();
			}
		}
	}

	void SetLargeCursor()
	{
		Utils.Log("CustomCursor: Setting cursor to BIG mode");
		UnityEngine.Cursor.SetCursor(cursorTexture, cursorHotspot, CursorMode.Auto);
		
		hasLargeCursor = true;
	}
	
	void SetDefaultCursor()
	{
		Utils.Log("CustomCursor: Setting cursor to normal mode");
		UnityEngine.Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		
		hasLargeCursor = false;
	}
}
