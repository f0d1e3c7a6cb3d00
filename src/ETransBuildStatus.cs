/// <summary>
/// Three-step build status; Status_Idle is zero and is the default value.
/// </summary>
public enum ETransBuildStatus
{
    Status_Idle,
    Status_ToBuild,
    Status_FinBuild
}
