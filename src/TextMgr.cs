using System.Collections.Generic;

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
}
