namespace Cyrivan.Missions
{
    /// <summary>
    /// The result MissionManager gives with a submitted mission (OnSubmitMissionEvent): 1 when it
    /// was accomplished.
    /// </summary>
    public enum smResult
    {
        FAIL = 0,
        SUCC = 1,
    }
}
