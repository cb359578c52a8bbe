using System;

/// <summary>
/// Marks a string field that holds the path of a file, shown in a box of the given width.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class FilePathAttribute : Attribute
{
    public readonly int width;

    public FilePathAttribute(int width)
    {
        this.width = width;
    }
}
