/*
 * Debug component whose ExposeMethod-marked methods load a named artifact and write it into the
 * terrain at the player's GamePos. The fixed-name methods go through ArtifactUtil.Create with its
 * default type 1, while CreateTestScale loads, rescales and writes the artifact itself.
 */
using UnityEngine;

namespace Cyrivan.ArtifactNs
{
    public class TestArtifact : MonoBehaviour
    {
        private void Create(string name)
        {
            Vector3 pos = Cyrivan.ModuleNs.Module<Player>.Self.GamePos;

            ArtifactUtil.Create(name, pos);
        }

        [ExposeMethod]
        public void CreateTest111()
        {
            Create("111");
        }

        [ExposeMethod]
        public void CreateTest222()
        {
            Create("222");
        }

        [ExposeMethod]
        public void CreateTestScale(string artifactName, Vector3 scale)
        {
            // Unlike Create, this reports a failed load with the artifact name before returning.
            Artifact af = ArtifactUtil.Load(artifactName);

            if (af == null)
            {
                Debug.LogError("Load failed:" + artifactName);

                return;
            }

            // A scale of Vector3.one gives back the loaded artifact itself.
            Artifact af2 = af.Scale(scale);

            Vector3 pos = Cyrivan.ModuleNs.Module<Player>.Self.GamePos;

            af2.Write(pos, 1);
        }

        [ExposeMethod]
        public void Create1()
        {
            Create("v_stone01");
        }

        [ExposeMethod]
        public void Create2()
        {
            Create("v_stone02");
        }

        [ExposeMethod]
        public void Create3()
        {
            Create("v_stone03");
        }

        [ExposeMethod]
        public void Create4()
        {
            Create("v_stone04");
        }
    }
}
