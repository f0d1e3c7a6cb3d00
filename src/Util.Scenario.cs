using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;

public static partial class Util
{
    /// <summary>
    /// The scene the actor is in.
    /// </summary>
    public static string GetScenarioName(Actor actor)
    {
        return Module<ActorMgr>.Self.GetScenarioName(actor);
    }
}
