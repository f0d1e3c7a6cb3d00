using Cyrivan.EngagementsNs.GameNs;

/// <summary>
/// Screen for looking at the stars with the villager: it holds the game's runner, and leaving it
/// ends the game.
/// </summary>
public class ConstellationGameUICtr : EngagementGameUIBase
{
    ConstellationGameRunner runner;

    public override void StartGame(EngagementGameRunner runner)
    {
        this.runner = runner as ConstellationGameRunner;
    }

    public override void TryEndGameUI()
    {
        runner.EndGame();
    }
}
