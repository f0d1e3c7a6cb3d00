namespace Cyrivan.GameFlagNs
{
    /// <summary>
    /// Declaration order sets each flag's value, so Max stays last and can serve as the count of
    /// flags.
    /// </summary>
    public enum Flag
    {
        Load,
        CutScene,
        Pause ,
        GameOver, //have player died, game over animation playing
        Movie,//generic movie or cut scene session
        Launch,//fly
        Invincible,    //无敌
        Max,
    }
}
