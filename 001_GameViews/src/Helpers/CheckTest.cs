/// <summary>
/// Checks of conditions that should always hold; a failed one is logged as an error.
/// </summary>
public static class CheckTest
{
    public static void IsTrue(bool condition, string message)
    {
        if (!condition)
            Utils.Log(Utils.LogType.Error, "Check failed: " + message);
    }
}
