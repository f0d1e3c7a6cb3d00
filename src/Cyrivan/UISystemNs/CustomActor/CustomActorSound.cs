/*
 * A ScriptableObject asset holding voice presets per language, each language split into male and
 * female preset lists. GetSoundConfig picks a language's entry and falls back to the ENGLISH
 * entry. Callers then address a preset through the SoundConfigLanguage accessors by sex flag and
 * preset index. Each SoundConfig resolves single audio ids from its own list and returns 0 when
 * that list is null or empty.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Cyrivan.UISystemNs.CustomActor
{
    [CreateAssetMenu(fileName = "CustomActorSound", menuName = "Asset/CustomActorSound")]
    public class CustomActorSound : ScriptableObject
    {
        [System.Serializable]
        public class SoundConfig
        {
            [SerializeField]
            List<int> audioIds;
            [SerializeField]
            int descId;
            [SerializeField]
            int voiceId;

            public int DescId
            {
                get
                {
                    return descId;
                }
            }

            public int VoiceId
            {
                get
                {
                    return voiceId;
                }
            }
            public int GetRandomAudio()
            {
                // A null or empty list yields 0. The int overload of Random.Range excludes its
                // upper bound, so a list of 3 ids picks index 0, 1 or 2.
                if (audioIds == null || audioIds.Count < 1)
                {
                    return 0;
                }
                return audioIds[Random.Range(0, audioIds.Count)];
            }

            public int GetAudioCount()
            {
                if (audioIds == null)
                {
                    return 0;
                }
                return audioIds.Count;
            }

            public int GetAudio(int index)
            {
                if (audioIds == null || audioIds.Count < 1)
                {
                    return 0;
                }
                // An out-of-range index falls back to the first id instead of throwing. For
                // example, index 5 or -1 on a 3-entry list returns audioIds[0].
                if (index < 0 || index >= audioIds.Count)
                {
                    return audioIds[0];
                }
                return audioIds[index];
            }
        }

        [System.Serializable]
        public class SoundConfigLanguage
        {
            [SerializeField]
            Language language;
            [SerializeField]
            public List<SoundConfig> manSounds;
            [SerializeField]
            public List<SoundConfig> womanSounds;

            public Language Language
            {
                get
                {
                    return language;
                }
            }

            /// <summary>
            /// These accessors make no null or bounds checks of their own. The preset index must be
            /// valid for the list chosen by isMan, or the List indexer throws.
            /// </summary>
            public int GetCount(bool isMan)
            {
                return isMan ? manSounds.Count : womanSounds.Count;
            }

            public int GetRandomSound(bool isMan, int index)
            {
                return isMan ? manSounds[index].GetRandomAudio() : womanSounds[index].GetRandomAudio();
            }

            public int GetSound(bool isMan, int index, int soundIndex)
            {
                return isMan ? manSounds[index].GetAudio(soundIndex) : womanSounds[index].GetAudio(soundIndex);
            }

            public int GetSoundCount(bool isMan, int index)
            {
                return isMan ? manSounds[index].GetAudioCount() : womanSounds[index].GetAudioCount();
            }

            public int GetDescId(bool isMan, int index)
            {
                return isMan ? manSounds[index].DescId : womanSounds[index].DescId;
            }

            public int GetVoiceId(bool isMan, int index)
            {
                return isMan ? manSounds[index].VoiceId : womanSounds[index].VoiceId;
            }
        }

        [SerializeField]
        List<SoundConfigLanguage> soundConfigs;

        public SoundConfigLanguage GetSoundConfig(Language language)
        {
            // Find returns null when no entry matches, so the ENGLISH entry is tried next. If that
            // is also absent, the result is null.
            SoundConfigLanguage config = soundConfigs.Find(o => o.Language == language);
            if (config == null)
            {
                return soundConfigs.Find(o => o.Language == Language.ENGLISH);
            }
            return config;
        }
    }
}
