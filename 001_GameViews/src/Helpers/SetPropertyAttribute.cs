using System;

/// <summary>
/// Marks a serialized field whose edits go through the named property, so its setter runs.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SetPropertyAttribute : Attribute
{
    public readonly string name;

    public SetPropertyAttribute(string name)
    {
        this.name = name;
    }
}
