namespace Cyrivan.MiniGameNs
{
    /// <summary>
    /// A fixed outcome a fake-manual slot machine may force, drawn with chance rate: one char per
    /// reel, the reel's stop index ('0'..'9') or '?' to let that reel stop freely.
    /// </summary>
    public class SlotMachineData
    {
        [DbReader.DbField("Index_List", ' ')]
        public string Index_List;
        [DbReader.DbField("Rate", ' ')]
        public float rate;
    }
}
