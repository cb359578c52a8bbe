/// <summary>
/// File helpers.
/// </summary>
public static class FileX
{
    /// <summary>Opens a file or folder with the system's default application.</summary>
    public static void Open(string path)
    {
        UnityEngine.Application.OpenURL("file://" + System.IO.Path.GetFullPath(path));
    }
}
