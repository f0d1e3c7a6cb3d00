namespace RensaTia
{
    /// <summary>
    /// The record of an entrance that is open for a limited time.
    /// </summary>
    public class SceneItemTimeLimitEntranceData : SceneItemData
    {
        public SceneItemTimeLimitEntranceData()
        {
            m_type = SceneItemType.TimeLimitEntrance;
        }
    }
}
