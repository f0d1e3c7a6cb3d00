using System;
using System.Xml;
using MiraFen;

/// <summary>
/// The script engine's readers of statement attributes (MiraFen and RensaTia call them).
/// </summary>
public static partial class Util
{
    /// <summary>
    /// The statement's name, e.g. "Trigger" for &lt;Trigger&gt;.
    /// </summary>
    public static string GetStmtName(XmlNode node)
    {
        return node.NodeType == XmlNodeType.Element ? node.Name : null;
    }

    public static string GetString(XmlNode node, string key)
    {
        XmlAttribute a = node.Attributes == null ? null : node.Attributes[key];
        return a == null ? string.Empty : a.Value;
    }

    public static int GetInt(XmlNode node, string key)
    {
        return (int)VarValue.Parse(GetString(node, key), VarValue.EType.Int);
    }

    public static bool GetBool(XmlNode node, string key)
    {
        return (bool)VarValue.Parse(GetString(node, key), VarValue.EType.Bool);
    }

    /// <summary>
    /// "$name" refers to a variable (trigger, then script, then global); any other text is a
    /// literal of the given type; a missing attribute is the type's default.
    /// </summary>
    public static VarRef GetVarRefOrValue(XmlNode node, string key, VarValue.EType type, Trigger trigger)
    {
        string text = GetString(node, key).Trim();
        if (text.StartsWith("$"))
        {
            return new VarRef(text.Substring(1), trigger);
        }
        return new VarRef(VarValue.Parse(text, type));
    }

    /// <summary>
    /// The "result" attribute (Accomplished or Failed); missing, Max (any).
    /// </summary>
    public static PsScript.EResult GetScriptResult(XmlNode node)
    {
        string text = GetString(node, "result");
        return text.Length == 0 ? PsScript.EResult.Max : (PsScript.EResult)Enum.Parse(typeof(PsScript.EResult), text, true);
    }

    /// <summary>
    /// The "scope" attribute (Trigger, Script or Global); missing, Trigger.
    /// </summary>
    public static Variable.EScope GetVarScope(XmlNode node)
    {
        string text = GetString(node, "scope");
        return text.Length == 0 ? Variable.EScope.Trigger : (Variable.EScope)Enum.Parse(typeof(Variable.EScope), text, true);
    }
}
