// Stand-in for Unity's audio (AudioSource, AudioClip, UnityEngine.Audio's mixer):
// plain objects that keep what is set on them; nothing is heard. A source counts as playing from
// Play until Stop while its clip has length or loops (a blank clip has none, so it ends at once).
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        bool paused;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float maxDistance = 500f;
        public float time;
        public AudioMixerGroup outputAudioMixerGroup;

        public bool isPlaying
        {
            get { return playing && !paused && clip != null && (loop || clip.length > 0f); }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            time = 0f;
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            time = 0f;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixer : Object
    {
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return new AudioMixerGroup[0];
        }
    }
}
