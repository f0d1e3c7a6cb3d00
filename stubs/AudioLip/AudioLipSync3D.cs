// Stand-in for AudioLip's AudioLipSync3D: keeps the lip data and the audio source it is bound to;
// it moves no blend shapes.
using UnityEngine;

namespace AudioLip
{
    public class AudioLipSync3D : MonoBehaviour
    {
        private string lipData;
        private AudioSource audioSource;

        /// <summary>
        /// Binds the lip data (the NPC's lip-sync setting) to the blend shapes of this mesh.
        /// </summary>
        public void AutoBing(string lipData)
        {
            this.lipData = lipData;
        }

        public void SetAudioSource(AudioSource audioSource)
        {
            this.audioSource = audioSource;
        }
    }
}
