using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan.GreenBarNs
{
    /// <summary>
    /// The word filter for names the player types: the words a text may not hold (GreenBar table),
    /// found anywhere in it, whatever their case.
    /// </summary>
    public class GreenBarModule : Module<GreenBarModule>
    {
        private class DirtyWord
        {
            [DbReader.DbField("word", ',')]
            public string word;
        }

        private List<string> words = new List<string>();

        protected override void OnLoad()
        {
            base.OnLoad();
            words = DbReader.Read<DirtyWord>(LocalDb.cur.ReadFullTable("GreenBar")).ConvertAll(w => w.word.ToLowerInvariant());
        }

        public bool HasDirtyWord(string text)
        {
            string lower = text.ToLowerInvariant();
            return words.Exists(w => w.Length > 0 && lower.Contains(w));
        }
    }
}
