using System;

/// <summary>
/// Inspector button for a method, with an optional label (editor only; the game does not read it).
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class ExposeMethodAttribute : Attribute
{
    public string name;

    public ExposeMethodAttribute()
    {
    }

    public ExposeMethodAttribute(string name)
    {
        this.name = name;
    }
}
