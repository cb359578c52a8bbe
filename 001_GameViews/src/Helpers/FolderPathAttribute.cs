using System;

/// <summary>
/// Marks a string field that holds the path of a folder, shown in a box of the given width.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class FolderPathAttribute : Attribute
{
    public readonly int width;

    public FolderPathAttribute(int width)
    {
        this.width = width;
    }
}
