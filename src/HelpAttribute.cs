using System;

/// <summary>
/// Help text shown above a component in the inspector (editor only).
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class HelpAttribute : Attribute
{
    public string help;
}
