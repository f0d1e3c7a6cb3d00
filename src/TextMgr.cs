using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Cyrivan.FeatureNs;

/// <summary>
/// The game's texts by id, from the "Text" table (id, text), read whole on the first lookup. An
/// id without a row gives "#" and the id, the form designers write a text id in.
/// </summary>
public class TextMgr
{
    private static Dictionary<int, string> texts;

    public static string GetStr(int id)
    {
        if (texts == null)
        {
            texts = new Dictionary<int, string>();
            SqliteDataReader reader = LocalDb.cur.ReadFullTable("Text");
            while (reader.Read())
            {
                texts[reader.GetInt32(reader.GetOrdinal("id"))] = reader.GetString(reader.GetOrdinal("text"));
            }
        }
        string text;
        return texts.TryGetValue(id, out text) ? text : "#" + id;
    }

    private static Dictionary<int, int> voices;

    /// <summary>
    /// The voice line that reads the text aloud (the "Text_Voice" table), 0 for a text no voice
    /// reads.
    /// </summary>
    public int GetVoiceTextId(int textId)
    {
        if (voices == null)
        {
            voices = new Dictionary<int, int>();
            SqliteDataReader reader = LocalDb.cur.ReadFullTable("Text_Voice");
            while (reader.Read())
            {
                voices[reader.GetInt32(reader.GetOrdinal("Text_ID"))] = reader.GetInt32(reader.GetOrdinal("Voice_ID"));
            }
        }
        int voice;
        return voices.TryGetValue(textId, out voice) ? voice : 0;
    }

    /// <summary>
    /// A feature's description: each "{index:LabelShowValueType}" in desc becomes the value at that
    /// index of the feature data ("Type_value_..."), shown as its type says: FeatureInt and
    /// FeatureFloat as written, FeaturePercent as a percent, FeatureApplyValue a "(+)" amount as
    /// written and a ratio as a percent. "Attack_(+)52" in "{0:FeatureApplyValue}" gives "52".
    /// </summary>
    public static string GetFeatureDescription(string desc, string featureData)
    {
        string[] values = ModifierGroupFactory.GetValueAry(featureData);
        return Regex.Replace(desc, @"\{(\d+):(\w+)\}", match =>
        {
            int index = int.Parse(match.Groups[1].Value);
            LabelShowValueType type;
            if (index >= values.Length || !Enum.TryParse(match.Groups[2].Value, out type))
            {
                return match.Value;
            }
            switch (type)
            {
                case LabelShowValueType.FeatureInt:
                    return ModifierGroupFactory.GetInt(values[index]);
                case LabelShowValueType.FeatureFloat:
                    return ModifierGroupFactory.GetFloat(values[index]);
                case LabelShowValueType.FeaturePercent:
                    return ModifierGroupFactory.GetPercent(values[index]);
                default:
                    return ModifierGroupFactory.GetApplyValue(values[index]);
            }
        });
    }
}
