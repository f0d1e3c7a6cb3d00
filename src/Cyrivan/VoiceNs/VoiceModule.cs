using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan.VoiceNs
{
    /// <summary>
    /// Which recording says a line in a given voice: the Voice table gives, for a line (voice id)
    /// and a voice (an actor's voice line), the Audio table id to play.
    /// </summary>
    public class VoiceModule : Module<VoiceModule>
    {
        private class VoiceRow
        {
            [DbReader.DbField("Voice_ID", ',')]
            public int voiceId;
            [DbReader.DbField("VoiceLine_ID", ',')]
            public int voiceLineId;
            [DbReader.DbField("Audio_ID", ',')]
            public int audioId;
        }

        private List<VoiceRow> rows;

        protected override void OnLoad()
        {
            base.OnLoad();
            rows = DbReader.Read<VoiceRow>(LocalDb.cur.ReadFullTable("Voice"), 32);
        }

        /// <summary>
        /// 0 when that voice has no recording of the line.
        /// </summary>
        public int GetVoiceAudio(int voiceId, int voiceLineId)
        {
            VoiceRow row = rows.Find(r => r.voiceId == voiceId && r.voiceLineId == voiceLineId);
            return row != null ? row.audioId : 0;
        }
    }
}
