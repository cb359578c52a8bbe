using UnityEngine;

/// <summary>
/// Keyboard helpers.
/// </summary>
public static class InputX
{
    /// <summary>The number key (0-9, main row or keypad) pressed this frame, or -1.</summary>
    public static int GetNumberKey()
    {
        for (int number = 0; number <= 9; ++number)
        {
            if (Input.GetKeyDown(KeyCode.Alpha0 + number) || Input.GetKeyDown(KeyCode.Keypad0 + number))
                return number;
        }
        return -1;
    }
}
