using UnityEngine;

namespace Cyrivan.ScenarioInfo
{
    /// <summary>
    /// A named point of a scene (where the player wakes up, where a villager goes home): a
    /// position and a facing, the rotation given as Euler angles.
    /// </summary>
    public class PMPoint
    {
        [DbReader.DbField("Name", ',')]
        public string name;
        [DbReader.DbField("Scene", ',')]
        public string sceneName;
        [DbReader.DbField("Pos", ',')]
        public Vector3 pos;
        [DbReader.DbField("Rot", ',')]
        public Vector3 euler;

        public Quaternion rot
        {
            get { return Quaternion.Euler(euler); }
        }
    }
}
