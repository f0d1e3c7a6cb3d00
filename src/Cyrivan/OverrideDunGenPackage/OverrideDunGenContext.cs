namespace Cyrivan.OverrideDunGenPackage
{
    /// <summary>
    /// Where one Generate run stands, handed to the rules and callbackers.
    /// </summary>
    public class OverrideDunGenContext
    {
        public OverrideDunGen DunGen;
        public OverrideDunGen.GenerateInfo GenerateInfo;
        public int CurrentDungeonDepth;
        public int DungeonMaxDepth;
        public bool IsMainPath;
        public bool IsBeginOrEndRoom;
    }
}
