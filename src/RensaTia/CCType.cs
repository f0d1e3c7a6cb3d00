using System.Xml;
using MiraFen;

namespace RensaTia
{
    /// <summary>
    /// The game's usual statement arguments: "id", "npcId", "missionId", "scenecutId" (ints) and
    /// "pos" (x,y,z).
    /// </summary>
    public static class CCType
    {
        public static VarRef GetID(XmlNode info, Trigger trigger)
        {
            return Util.GetVarRefOrValue(info, "id", VarValue.EType.Int, trigger);
        }

        public static VarRef GetNpcId(XmlNode info, Trigger trigger)
        {
            return Util.GetVarRefOrValue(info, "npcId", VarValue.EType.Int, trigger);
        }

        public static VarRef GetMissionId(XmlNode info, Trigger trigger)
        {
            return Util.GetVarRefOrValue(info, "missionId", VarValue.EType.Int, trigger);
        }

        public static VarRef GetScenecutId(XmlNode info, Trigger trigger)
        {
            return Util.GetVarRefOrValue(info, "scenecutId", VarValue.EType.Int, trigger);
        }

        public static VarRef GetPosition(XmlNode info, Trigger trigger)
        {
            return Util.GetVarRefOrValue(info, "pos", VarValue.EType.Vector3, trigger);
        }
    }

    /// <summary>
    /// Ids with a meaning of their own in scripts: selfID stands for the player's actor. Other
    /// negative npc ids mean "any".
    /// </summary>
    public enum ECCsID
    {
        selfID = -2,
    }

    /// <summary>
    /// Which change of an amount a script waits for.
    /// </summary>
    public enum EChangeType
    {
        Any,
        Add,
        Sub,
    }

    /// <summary>
    /// What the "AutomataMachine" message's first argument asks of a machine.
    /// </summary>
    public enum EAutomataMachineCmd
    {
        Open,
    }
}
