using System;
using System.Collections.Generic;

/// <summary>
/// Two ints: an id and its weight, a "min-max" range, a price and its count. Written in the
/// tables as "id0_id1" (a reader may name another separator), lists joined by ','.
/// </summary>
[Serializable]
public class DoubleInt
{
    public int id0;
    public int id1;

    public DoubleInt(int id0, int id1)
    {
        this.id0 = id0;
        this.id1 = id1;
    }

    /// <summary>
    /// A single number gives it as both values ("5" is 5..5).
    /// </summary>
    public static DoubleInt ParseDoubleId(string str, char separator = '_')
    {
        string[] parts = str.Trim().Split(separator);
        int id0 = int.Parse(parts[0].Trim());
        int id1 = parts.Length > 1 ? int.Parse(parts[1].Trim()) : id0;
        return new DoubleInt(id0, id1);
    }

    /// <summary>
    /// Empty text gives an empty list.
    /// </summary>
    public static List<DoubleInt> GetDoubleIntList(string str, char listSeparator = ',', char pairSeparator = '_')
    {
        List<DoubleInt> list = new List<DoubleInt>();
        if (string.IsNullOrEmpty(str))
            return list;
        foreach (string part in str.Split(listSeparator))
        {
            if (!string.IsNullOrEmpty(part.Trim()))
                list.Add(ParseDoubleId(part, pairSeparator));
        }
        return list;
    }
}
