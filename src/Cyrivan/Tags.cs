/*
 * Tag name constants for GameObject tags, so code compares tags through a field.
 */
namespace Cyrivan
{
    public struct Tags
    {       
        /// <summary>
        /// The first seven match Unity's built-in tags. The rest must be defined in the project's
        /// tag settings before Unity accepts them.
        /// </summary>
        public const string Untagged = "Untagged";
        public const string Respawn = "Respawn";
        public const string Finish = "Finish";
        public const string EditorOnly = "EditorOnly";
        public const string MainCamera = "MainCamera";
        public const string Player = "Player";
        public const string GameController = "GameController";
        public const string BagItem = "BagItem";
        public const string Grid = "Grid";
        public const string SmallMissionDp = "SmallMissionDp";
        public const string BigMissionDp = "BigMissionDp";
        public const string HeroButton = "HeroButton";
        /// <summary>
        /// Several values are lowercase, such as deskempty, desk and floor. Tag strings must match
        /// exactly, so keep their case.
        /// </summary>
        public const string deskempty = "deskempty";
        public const string Path = "Path";
        public const string behind = "behind";
        public const string Walls = "Walls";
        public const string right = "right";
        public const string front = "front";
        public const string deskandfloor = "deskandfloor";
        public const string left = "left";
        public const string floor = "floor";
        public const string desk = "desk";
        public const string Ground = "Ground";
        public const string Water = "Water";
        public const string Plane = "Plane";
        public const string Actor = "Actor";
        /// <summary>
        /// WaterVolume is a separate tag from Water; an object tagged with one does not match the
        /// other.
        /// </summary>
        public const string WaterVolume = "WaterVolume";
        public const string Stone = "Stone";
        public const string Wood = "Wood";
        public const string Bucket = "Bucket";
    }
}
