/*
 * Builds one grid item per voice preset of the chosen sex under parent and links the items for
 * left/right UI navigation. It reports the selected preset's voice id through OnSelectVoice. Awake
 * resolves the language config from the options' voice language, so SetSound has to run after
 * Awake. Clicking an item selects it and previews its audio ids in turn. Repeated clicks on the
 * same item step through its list and wrap back to the start, while picking a different item
 * restarts at its first id.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyrivan.UISystemNs.Grid;
using Cyrivan.ModuleNs;

namespace Cyrivan.UISystemNs.CustomActor
{
    public class CustomActorSoundSelector : MonoBehaviour
    {
        [SerializeField]
        CustomActorSound soundAsset;
        [SerializeField]
        Transform parent;
        [SerializeField]
        GameObject prefab;

        List<GridCustomActorSound> objs;
        public event System.Action<int> OnSelectVoice;
        CustomActorSound.SoundConfigLanguage soundConfig;

        /// <summary>
        /// Position of the next audio id to preview within the selected preset's list.
        /// </summary>
        int curIndex = 0;
        bool isMan;

        int curSelectIndex = 0;

        void Awake()
        {
            soundConfig = soundAsset.GetSoundConfig(Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.VoiceLanguage);
        }

        public void SetSound(bool isMan)
        {
            this.isMan = isMan;
            // Items from an earlier call are destroyed first, so switching sex replaces the whole
            // list instead of appending to it.
            if (objs != null)
            {
                foreach (var o in objs)
                {
                    Destroy(o.gameObject);
                }
            }
            objs = new List<GridCustomActorSound>();
            for (int i = 0; i < soundConfig.GetCount(isMan); ++i)
            {
                GridCustomActorSound obj = GameUtils.AddChildToTransform(parent, prefab, false).GetComponent<GridCustomActorSound>();
                obj.desc.text = TextMgr.GetStr(soundConfig.GetDescId(isMan, i));
                obj.index = i;
                obj.onClick += Icon_onClick;
                objs.Add(obj);
                // Runs on every iteration but only clears the first item's highlight. The final
                // selection is applied after navigation is wired.
                objs[0].SetSelect(false);
            }
            for (int i = 0; i < objs.Count; ++i )
            {
                // Navigation is a struct, so the copy is edited and then assigned back. The first
                // item gets no left neighbour and the last gets no right neighbour.
                UnityEngine.UI.Navigation navigation = objs[i].selectableBg.navigation;
                if (i > 0)
                {
                    navigation.selectOnLeft = objs[i - 1].selectableBg;
                }
                if(i < objs.Count - 1)
                {
                    navigation.selectOnRight = objs[i + 1].selectableBg;
                }
                objs[i].selectableBg.navigation = navigation;
            }
            // With at least one preset, the first one is selected and its voice id is reported,
            // but no preview plays until a click.
            if(objs.Count > 0)
            {
                if(OnSelectVoice != null)
                {
                    OnSelectVoice(soundConfig.GetVoiceId(isMan, 0));
                }
                objs[0].SetSelect(true);
                curSelectIndex = 0;
            }
        }

        void Icon_onClick(int obj)
        {
            if(OnSelectVoice != null)
            {
                OnSelectVoice(soundConfig.GetVoiceId(isMan, obj));
            }
            objs[curSelectIndex].SetSelect(false);
            // Clicking a different item resets playback to its first id. Clicking the already
            // selected item keeps curIndex, so the preview advances.
            if(curSelectIndex != obj)
            {
                curIndex = 0;
            }
            curSelectIndex = obj;
            objs[curSelectIndex].SetSelect(true);
            PlayPreview();
        }

        void PlayPreview()
        {
            // Wraps the position when it runs past the list. With 2 ids, successive clicks play
            // index 0, 1, 0, 1 and so on.
            if(curIndex < 0 || curIndex >= soundConfig.GetSoundCount(isMan, curSelectIndex))
            {
                curIndex = 0;
            }
            Module<Player>.Self.actor.SpeakByVoiceId(soundConfig.GetSound(isMan, curSelectIndex, curIndex));
            curIndex++;
        }
    }
}
