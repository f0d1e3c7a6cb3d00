/*
 * Central audio hub that survives scene loads. It looks up a clip path and a mixer group name for
 * each integer id in an "Audio" table read at Awake. It loads clips from Resources, either
 * blocking or through a coroutine, and plays them on fixed pools of AudioSources for background
 * music, 2D effects, positional 3D effects, voices and movie audio. Background music passes a
 * priority gate (precedence, inforce, curLevel) and then fades out, swaps the clip after a delay
 * and fades back in. Lookups share the static tempData, so each output lookup relies on the data
 * lookup that ran just before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cyrivan.AudioNs;
using Cyrivan.GameFlagNs;
using Cyrivan.OptionNs;
using UnityEngine;
using UnityEngine.Audio;
using WhiteCat.Tween;
using Tweener = TweenerLib;

namespace Cyrivan.AudioNs
{
    public class AudioPlayer : MonoBehaviour
    {
        /// <summary>
        /// Scratch record shared by every lookup; GetAudioData results are stored here and
        /// GetOutPut(string) reads its output field, so any call can overwrite what an earlier one
        /// left.
        /// </summary>
        private static AudioData tempData = null;

        [SerializeField]
        Transform listener;

        static AudioPlayer instance;

        [SerializeField]
        bool loadBGMAudioSync = true;

        [SerializeField]
        bool loadEffectAudioSync = true;

        [SerializeField, Header("初始设定")]
        bool autoPlayOnStart = false;

        [SerializeField]
        int startBgmId = -1;

        [Range(0, 1), SerializeField]
        float bgmVolume = 0.5f;

        [Range(0, 1), SerializeField]
        float movieVolume = 0.5f;

        [SerializeField, Header("环境音效")]
        float envVolume = 0.5f;

        [SerializeField, Range(0, 1)]
        float effects2DVolume = 0.5f;

        /// <summary>
        /// Written to each 3D source's maxDistance every time PlayEffect3D starts it.
        /// </summary>
        [SerializeField, Range(0, 150)]
        float maxDistance3D = 50f;//声音最大范围

        /// <summary>
        /// Volume given to 3D sources when they start; the EnvVolume setter overwrites it.
        /// </summary>
        [SerializeField, Range(0, 1)]
        float effects3DVolume = 0.5f;

        [Range(0, 1), SerializeField]
        float voiceVolume = 0.5f;


        [SerializeField, Header("背景音乐")]
        AudioSource bgmAudio;

        [SerializeField]
        WhiteCat.Tween.Tweener tweener;
        [SerializeField]
        TweenAudioSourceVolume twVolume;

        [ SerializeField,Header("视频音乐")]
        AudioSource movieAudio;

        [ SerializeField,Header("2D音效")]
        AudioSource[] effects2D;

        [ SerializeField,Header("3D音效")]
        AudioSource[] effects3D;
        /// <summary>
        /// Parallel to effects3D: follow3D[i] is the FollowTarget on effects3D[i], filled in Start
        /// and used by the stop methods to detach a source from its target.
        /// </summary>
        FollowTarget[] follow3D;

        [ SerializeField,Header("语音")]
        AudioSource[] voices;

        [SerializeField, Header("其他")]
        bool showLog;
        [SerializeField]
        AudioMixer audioMixer;

        public static AudioPlayer Self { get { return instance; } }

        /// <summary>
        /// Clip waiting to be assigned by ChangeBGM when the delayed swap task runs; the latest
        /// request overwrites it, so only the newest clip is applied.
        /// </summary>
        AudioClip newClip = null;
        bool precedence = false;//优先级最高,游戏中切换为区域bgm,对话时会强制更改bgm
        int lastBgmId = 0;      //优先级最高的bgm
        bool inforce = false;// 强制播放bgm
        int curBgm_id = -1; //当前播放bgm ID
        /// <summary>
        /// 由剧情调用开始剧情bgm
        /// </summary>
        /// <param name="curBgmId">bgm_id</param>
        /// <param name="inBattle">是否把剧情bgm设置最优先</param>
        /// <param name="inforce">是否强制播放该bgm</param>
        public void SetData(int curBgmId, bool inBattle, bool inforce)
        {
            // Setting precedence stops later non-forced PlayBGM calls from overwriting lastBgmId,
            // the track StopPrecedenceBGM returns to.
            precedence = inBattle;
            this.inforce = inforce;
            PlayBGM(curBgmId, inforce, 0);
        }

        /// <summary>
        /// Clips kept by PlayEffect2D when called with cache=true, keyed by id; created in Start.
        /// </summary>
        Dictionary<int,AudioClip> lastPlay;
        /// <summary>
        /// Priority of the current BGM request. PlayBGM rejects requests with a lower level, and
        /// PauseBGM resets it to 0.
        /// </summary>
        int curLevel = 0;

        void Awake()
        {
            // instance is set and the table is read here, before any Start runs, so other
            // components can call Self and the lookups from their own Start.
            instance = this;
            ReadData();
            DontDestroyOnLoad(gameObject);
        }

        #region 属性操作

        public float BgmVolume
        {
            get { return bgmVolume; }
            set
            {
                bgmVolume = value;
                // Applies to the playing source at once; ResumeBGM later fades toward this same
                // stored value.
                bgmAudio.volume = bgmVolume;
                if (twVolume != null)
                {
                    twVolume.from = 0;
                    twVolume.to = bgmVolume;
                }
            }
        }

        public float EnvVolume
        {
            get { return envVolume; }
            set
            {
                envVolume = value;
                // Also sets effects3DVolume, so 3D sources started later by PlayEffect3D use the
                // environment volume, and all existing 3D sources are updated now.
                effects3DVolume = value;
                foreach (var item in effects3D)
                    item.volume = envVolume;
            }
        }

        public float Effects2DVolum
        {
            get { return effects2DVolume; }
            set
            {
                effects2DVolume = value;
                for (int i = 0; i < effects2D.Length; i++)
                {
                    // Existing sources change at once; PlayEffect2d reapplies effects2DVolume to
                    // each source it starts.
                    effects2D[i].volume = value;
                }
            }
        }

        public float VoiceVolume
        {
            get { return voiceVolume; }
            set
            {
                voiceVolume = value;
                foreach (var item in voices)
                    item.volume = voiceVolume;
            }
        }
        public int CurBGM_ID
        {
            get { return curBgm_id; }
        }
        public bool InForce
        {
            get { return inforce; }
        }
        public bool inPrecedence
        {
            get
            {
                return precedence;
            }
        }

        #endregion


        void Start()
        {
            // lastPlay is created here, after Awake; PlayEffect2D needs it to exist.
            lastPlay = new Dictionary<int, AudioClip>();
            if (autoPlayOnStart)
                if (startBgmId != -1)
                    PlayBGM(startBgmId);



            // FreshVolume runs again whenever the options change, so every category follows the
            // option sliders.
            OptionsMgr.Instance.OnVolumeChange += FreshVolume;
            // Fills the parallel follow3D array; both arrays must keep the same length and order.
            follow3D = new FollowTarget[effects3D.Length];
            for (int i = 0; i < effects3D.Length; i++)
            {
                follow3D[i] = effects3D[i].GetComponent<FollowTarget>();
            }
        }
        /// <summary>
        /// Creates the AudioSystem prefab only when no instance exists, then applies the option
        /// volumes whether it was created or already present.
        /// </summary>
        public static void Init()
        {
            if (instance == null)
            {
                GameObject go = GameUtils.AddChild(null, "Prefabs/AudioSystem");
                go.name = "AudioSystem";
                instance = go.GetComponent<AudioPlayer>();
            }
            instance.FreshVolume();
        }

        void Update()
        {
            if (Camera.main != null)
                listener.position = Camera.main.transform.position;

        }

        public void SetForceBgm(bool force)
        {
            inforce = force;
        }

        /// <summary>
        /// 通用开始播放BGM
        /// </summary>
        public void PlayBGM(AudioMixerGroup output)
        {
            if (!GameFlag.Instance.Gaming)
            {
                // Outside gameplay the source is started and paused at once, so the clip is loaded
                // and set to its start but stays silent until ResumeBGM.
                Debug.Log(GameFlag.Instance.Gaming.ToString());
                bgmAudio.outputAudioMixerGroup = output;
                bgmAudio.Play();
                bgmAudio.Pause();
            }
            else if (!bgmAudio.isPlaying || bgmAudio.time <= 0)
            {
                bgmAudio.outputAudioMixerGroup = output;
                bgmAudio.Play();
            }
            else
            {
                bgmAudio.outputAudioMixerGroup = output;
                bgmAudio.UnPause();
            }
        }

        public void ChangeBGM()
        {
            // Skips the assignment when the names match, so the same track is not reset; newClip
            // must be non-null by this point.
            if (bgmAudio.clip == null || bgmAudio.clip.name != newClip.name)
            {
                bgmAudio.clip = newClip;
            }
        }

        /// <summary>
        /// The single pending BGM load coroutine; a newer request stops it so the older callback
        /// never fires.
        /// </summary>
        IEnumerator bgmIen;

        /// <summary>
        /// 外部音乐打开需确保同时通知控制器初始化对应数据
        /// </summary>
        /// <param name="id">音乐id.</param>
        /// <param name="curLevel">这是否优先级最高.</param>
        /// <param name="force">是否强制播放</param>
        public void PlayBGM(int id, bool force = false, int curLevel = 0)
        {
            if (id == -1)
                return;
            // Non-priority, non-forced requests are recorded as the track to return to even when
            // the gate below rejects them.
            if (!precedence && !force)
            {
                lastBgmId = id;
            }
            // Gate: while inforce is on, only forced calls pass; and a level below curLevel is
            // rejected. Example: after PlayPrecedenceBGM(7) sets curLevel 99, PlayBGM(3) with
            // level 0 returns here and leaves lastBgmId unchanged because precedence is true.
            if ((inforce && !force) || curLevel < this.curLevel)
                return;
            try
            {
                if (loadBGMAudioSync)
                {
                    if (bgmIen != null)
                    {
                        StopCoroutine(bgmIen);
                    }
                    bgmIen = GetAudioSync(id, (clip, output) =>
                    {
                        var clipName = string.Empty;
                        if (bgmAudio.clip != null)
                        {
                            clipName = bgmAudio.clip.name;
                        }
                        // A clip whose name matches the current one is treated as the same track,
                        // so it is only faded back in and not restarted.
                        if (clip.name != clipName)
                        {
                            newClip = clip;
                            ChangeBgm(id);
                        }
                        else//音乐相同继续播放
                        {
                            ResumeBGM();
                        }
                    });
                    StartCoroutine(bgmIen);
                }
                else
                {
                    GetAudio(id, (clip, output) =>
                    {
                        newClip = clip;
                        ChangeBgm(id);
                    });
                }
                // Stores the accepted request's level right away; in the coroutine path this runs
                // before the clip has arrived.
                this.curLevel = curLevel;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        private void ChangeBgm(int id)
        {
            // Happens when a load produced no clip; the current music is left as it is.
            if (newClip == null)
            {
                return;
            }

            if (bgmAudio.clip == null || newClip.name != bgmAudio.clip.name)
            {
                //先关闭声音,渐渐转换声音
                PauseBGM(1);
                // Cancels a swap still waiting from an earlier request, so only the latest delayed
                // swap runs.
                if (task != null)
                    TaskRunner.Instance.CancelTask(task);
                // The 1.2 s delay is longer than the 1 s fade, so the clip is swapped only after
                // the old track is silent; the task then assigns newClip, starts it on the id's
                // mixer group, and fades in only during gameplay.
                task = TaskRunner.Instance.RunDelayTask(1.2f, true, () =>
                {
                    ChangeBGM();
                    PlayBGM(GetOutPut(id));
                    if (GameFlag.Instance.Gaming)
                    {
                        ResumeBGM();
                    };
                });
                // Outside gameplay the fade-out is started a second time; the task then leaves the
                // new track paused through PlayBGM(output).
                if (!GameFlag.Instance.Gaming)
                {
                    PauseBGM(1);
                }
            } 
            else if(!bgmAudio.isPlaying||bgmAudio.volume<=0)
	            { ResumeBGM();}
	        
        }

        /// <summary>
        /// Pending delayed BGM swap; replaced by each new swap and cancelled in OnDestroy.
        /// </summary>
        TaskRunner.TaskObj task;

        public void PauseBGM(float duration = 1f)
        {
            if (bgmAudio != null)
            {
                // Tweens the volume from its current level to 0 over the duration, then pauses the
                // source once the tween finishes.
                Tweener.TweenFloatValue tw = Tweener.TweenFloatValue.
                    Begin(bgmAudio.gameObject, duration, bgmAudio.volume, 0, (v) =>
                    {
                        bgmAudio.volume = v;
                    });
                tw.onFinished = (o) =>
                {
                    bgmAudio.Pause();
                };
                tweener.enabled = false;
                // Clears the priority level, so after any pause a BGM request of any level passes
                // the level check in PlayBGM.
                curLevel = 0;
            }
        }

        Tweener.TweenFloatValue lastTw = null;

        public void ResumeBGM()
        {
            if (bgmAudio != null)
            {
                // Removes the previous fade-in first, so two tweens never write the volume at the
                // same time.
                if (lastTw != null)
                    DestroyImmediate(lastTw);
                lastTw = Tweener.TweenFloatValue.
                    Begin(bgmAudio.gameObject, 1.0f, bgmAudio.volume, bgmVolume, (v) =>
                    {
                        bgmAudio.UnPause();
                        bgmAudio.volume = v;
                    });
            }
        }


        //游戏中状况导致播放专捆绑的音乐//剧情对话会强制修改音乐
        public void PlayPrecedenceBGM(int id)
        {
            precedence = true;
            // Forced with level 99, so it passes the inforce check and blocks ordinary level-0
            // requests until StopPrecedenceBGM or a pause clears curLevel.
            PlayBGM(id, true, 99);
        }

        public void StopPrecedenceBGM()
        {
            if (!precedence)
            {
                return;
            }
            curLevel = 0;
            precedence = false;
            // Returns to the last non-priority track recorded by PlayBGM.
            PlayBGM(lastBgmId);
        }

        #region 2D音效

        public void PlayEffect2D(int id, bool cache = false)
        {
            if (id == -1)
            {
                return;
            }

            // A cached clip is replayed at once without a load; its output group is still looked
            // up by id.
            if (lastPlay.ContainsKey(id))
            {
                var au = PlayEffect2d(lastPlay[id], GetOutPut(id));
                if (au == null)
                    return;
                au.gameObject.name = id.ToString();
                return;
            }

            if (loadEffectAudioSync)
            {
                // Unity's overloaded == is true for a destroyed component, so no coroutine is
                // started on a destroyed object.
                if (this == null)
                    return;
                StartCoroutine(GetAudioSync(id, (clip, output) =>
                {
                    var audio = PlayEffect2d(clip, output);
                    if (audio == null)
                        return;
                    audio.gameObject.name = id.ToString();
                }));
            }
            else
            {
                var clip = GetAudio(id);
                if (clip == null)
                {
                    Debug.LogWarning("music id not exist :" + id);
                }
                else if (cache && !lastPlay.ContainsKey(id))
                {
                    // Only this blocking branch fills the cache; the coroutine branch never adds
                    // to lastPlay.
                    lastPlay.Add(id, clip);
                }
                var audio = PlayEffect2d(clip, GetOutPut(id));
                if (audio == null)
                    return;
                audio.gameObject.name = id.ToString();
            }
        }

        /// <summary>
        /// Chooses a source in one pass: playing sources are skipped, idle ones that still hold a
        /// clip are cleared and renamed, and the first idle source with no clip is taken. Example:
        /// [playing, idle with clip, idle empty] clears index 1 and uses index 2. If none
        /// qualifies, effects2D[0] is taken even while it plays.
        /// </summary>
        AudioSource PlayEffect2d(AudioClip clip, AudioMixerGroup output)
        {
            AudioSource audio = null;
            for (int i = 0; i < effects2D.Length; i++)
            {
                if (effects2D[i].isPlaying)
                    continue;

                if (effects2D[i].clip != null)
                {
                    effects2D[i].clip = null;
                        effects2D[i].outputAudioMixerGroup = null;
                    effects2D[i].gameObject.name = "Effect " + i;

                }
                else
                {
                    audio = effects2D[i];
                    break;
                }
            }
            if (audio == null)
            {
                audio = effects2D[0];
            }
            // Disabling, stopping and clearing before setting the new clip fully resets the reused
            // source, including one taken from the fallback while still playing.
            audio.enabled = false;
            audio.Stop();
            audio.clip = null;
            audio.enabled = true;
            audio.volume = effects2DVolume;
            audio.clip = clip;
            audio.loop = false;
            audio.outputAudioMixerGroup = output;
            audio.Play();
            return audio;
        }

        public void StopEffect2D(int id)
        {
            AudioClip clip = GetAudio(id);
            for (int i = 0; i < effects2D.Length; i++)
            {
                // Sources are matched by clip name, so every 2D source currently holding this clip
                // is stopped and emptied.
                if (clip != null && effects2D[i].clip != null && clip.name == effects2D[i].clip.name)
                {
                    effects2D[i].Stop();
                    effects2D[i].clip = null;
                }
            }
        }

        public void PauseEffect2D(int id)
        {
            AudioClip clip = GetAudio(id);
            for (int i = 0; i < effects2D.Length; i++)
            {
                // UnityEngine.Object's implicit bool conversion makes this test a null check on
                // the source's clip.
                if (clip != null && effects2D[i].clip && clip.name == effects2D[i].clip.name)
                {
                    effects2D[i].Pause();
                }
            }
        }

        public bool IsPlayingEffect2D(int id)
        {
            foreach (var item in effects2D)
            {
                var clip = GetAudio(id);
                // True whenever a source still holds the clip, which includes paused sources and
                // finished ones that PlayEffect2d has not cleared yet.
                if (clip != null && item.clip != null && item.clip.name == clip.name)
                {
                    return true;
                }
            }
            return false;
        }

        public void PauseEffect2D()
        {
            for (int i = 0; i < effects2D.Length; i++)
            {
                effects2D[i].Pause();
            }
        }

        public void ResumeEffect2D()
        {
            for (int i = 0; i < effects2D.Length; i++)
            {
                effects2D[i].UnPause();
            }
        }

        #endregion

        #region 3D音效


        #region 跟随目标的音效

        public void PlayAudioFollowTarget(int id, Transform target, bool loop = true)
        {
            if (loadEffectAudioSync)
                StartCoroutine(GetAudioSync(id, (clip, output) =>
                {
                    var audio = PlayAudioFollowTarget(clip, output, target, loop);
                    // The GameObject name is set to the bare id, which is what
                    // StopAudioFollowTarget compares against.
                    audio.gameObject.name = id.ToString();
                }));
            else
                GetAudio(id, (clip, output) =>
                {
                    if (clip == null)
                    {
                        Debug.Log("music id not exist :" + id);
                        return;
                    }
                    var audio = PlayAudioFollowTarget(clip, output, target, loop);
                    audio.gameObject.name = id.ToString();
                });
        }

        public AudioSource PlayAudioFollowTarget(AudioClip clip, AudioMixerGroup output, Transform target, bool loop)
        {
            // A null target plays nothing and returns null.
            if (target != null)
            {
                AudioSource audio = PlayEffect3D(clip, target.position, output, loop);
                audio.GetComponent<FollowTarget>().StartPlay(target);
                return audio;
            }
            return null;
        }

        public void StopEffect3D(int id, Vector3 pos, int hashCode = 0)
        {
            for (int i = 0; i < effects3D.Length; i++)
            {
                var p = effects3D[i].transform.position;
                var name = effects3D[i].gameObject.name;
                // Each 3D source is named "id-hash" by PlayEffect3D, so a match is first checked
                // on the name.
                if (effects3D[i].clip != null && name.Contains(id.ToString()))
                {
                    bool canStop = false;
                    // A nonzero hashCode has to appear in the name; without one, the source must
                    // be within 0.1 units of pos to count as the same emitter.
                    if (hashCode != 0)
                    {
                        canStop = name.Contains(hashCode.ToString());
                    }
                    else if (Vector3.Distance(pos, p) < 0.1f)
                    {
                        canStop = true;
                    }
                    if (canStop)
                    {
                        follow3D[i].Stop();
                        effects3D[i].Stop();
                        effects3D[i].clip = null;
                        // Restores the idle "Effect N" name from the sibling index so the name no
                        // longer matches any id.
                        effects3D[i].gameObject.name = "Effect " + effects3D[i].transform.GetSiblingIndex();
                    }
                }
            }
        }

        public void StopAudioFollowTarget(int id, Transform trans)
        {

            for (int i = 0; i < effects3D.Length; i++)
            {
                // Requires an exact name equal to the id (as set by PlayAudioFollowTarget) and the
                // same followed transform; only the first match is stopped.
                if (effects3D[i].clip != null && effects3D[i].gameObject.name == id.ToString() && follow3D[i].tar == trans)
                {
                    follow3D[i].Stop();
                    effects3D[i].Stop();
                    effects3D[i].clip = null;
                    effects3D[i].gameObject.name = "Effect " + effects3D[i].transform.GetSiblingIndex();
                    break;
                }
            }
        }

        public void PauseEffect3D()
        {
            for (int i = 0; i < effects3D.Length; i++)
            {
                effects3D[i].Pause();
            }
        }

        public void ResumeEffect3D()
        {
            for (int i = 0; i < effects3D.Length; i++)
            {
                effects3D[i].UnPause();
            }
        }

        #endregion


        #region 在特定位置播放,例如开关

        public void PlayEffect3D(int id, Vector3 pos, bool loop = false, int hashCode = 0)
        {
            if (id == -1)
                return;

            if (loadEffectAudioSync)
            {
                StartCoroutine(GetAudioSync(id, (clip, output) =>
                {
                    var audio = PlayEffect3D(clip, pos, output, loop);
                    // Name encodes id and hashCode so StopEffect3D can find this source again.
                    audio.gameObject.name = id.ToString() + "-" + hashCode;
                }));
            }
            else
            {
                GetAudio(id, (clip, output) =>
                {
                    AudioSource audio = PlayEffect3D(clip, pos, output, loop);
                    audio.gameObject.name = id.ToString() + "-" + hashCode;
                });
            }
        }

        /// <summary>
        /// Takes the first source with no clip, or else the first idle one; when all are busy,
        /// effects3D[0] is reused and cut off. Volume, range and loop are reapplied on each play.
        /// </summary>
        AudioSource PlayEffect3D(AudioClip clip, Vector3 pos, AudioMixerGroup output, bool loop = false)
        {
            AudioSource audio = null;
            for (int i = 0; i < effects3D.Length; i++)
            {
                if (effects3D[i].clip == null)
                {
                    audio = effects3D[i];
                    break;
                }
                if (effects3D[i].isPlaying)
                    continue;
                audio = effects3D[i];

                break;
            }
            if (audio == null)
                audio = effects3D[0];
            audio.transform.position = pos;
            audio.volume = effects3DVolume;
            audio.clip = clip;
            audio.loop = loop;
            audio.maxDistance = maxDistance3D;
            audio.outputAudioMixerGroup = output;
            audio.Play();
            return audio;
        }

        public AudioClip PlayEffect3DOneShot(int id, Vector3 pos)
        {
            // GetAudio runs its callback synchronously, so audio is already set when returned; it
            // stays null for id -1 or a missing clip.
            AudioClip audio = null;
            if (id != -1)
                GetAudio(id, (clip,output) =>
                {
                   audio = clip;
                   // PlayClipAtPoint plays on a temporary object at the environment volume, so no
                   // pooled source is used and it cannot be stopped through this class.
                   AudioSource.PlayClipAtPoint(clip, pos, EnvVolume);
                });
            return audio;
        }

        #endregion
        #endregion


        #region 电影音效

        public void PlayMovieAudio(AudioClip clip)
        {
            if (clip != null)
            {
                movieAudio.clip = clip;
                movieAudio.loop = false;
                // The movie source always gets the serialized movieVolume, since FreshVolume does
                // not change it.
                movieAudio.volume = movieVolume;
                movieAudio.Play();
            }
        }

        public void StopMovieAudio()
        {
            movieAudio.Stop();
            movieAudio.clip = null;
        }

        public void PauseMovieAudio()
        {
            movieAudio.Pause();
        }

        public void ResumeMovieAudio()
        {
            movieAudio.UnPause();
        }

        #endregion

        #region 语音音效

        public AudioSource PlayVoice(int id)
        {
            AudioSource s=null;
            // The callback runs before GetAudio returns, so s is set on return, or stays null when
            // the id or clip is missing.
            GetAudio(id,(clip,output)=>
            {
              s=PlayVoice(clip);
            });
            return s;
        }

        public AudioSource PlayVoice(AudioClip clip)
        {
            AudioSource audio = null;
            for (int i = 0; i < voices.Length; i++)
            {


                // No break, so the last idle voice source in the array is chosen; voices[0] is
                // used only when all are busy.
                if (!voices[i].isPlaying)
                {
                    audio = voices[i];
                }

            }
            if (audio == null)
                audio = voices[0];
            // Clamped to at least 0.001, so a voice volume of 0 still starts the source at a
            // near-silent level.
            audio.volume = Mathf.Clamp(voiceVolume, 0.001f, 100f);
            audio.clip = clip;
            audio.loop = false;
            audio.Play();

            return audio;
        }

        public void StopVoice(int id)
        {
            // Loads the clip only to learn its name; every voice source holding that name is
            // stopped.
            AudioClip clip = GetAudio(id);
            if (clip == null)
                return;
            for (int i = 0; i < voices.Length; i++)
            {
                if (voices[i].clip != null && voices[i].clip.name == clip.name)
                {
                    StopVoice(voices[i]);
                }
            }
        }

        public void StopVoice(AudioSource audio)
        {
            audio.Stop();
            audio.clip = null;
        }

        #endregion

        #region 暂停所有音效

        /// <summary>
        /// Movie audio and voices are left alone; only BGM and the two effect pools are paused.
        /// </summary>
        public void PauseAll()
        {
            PauseBGM();
            PauseEffect2D();
            PauseEffect3D();
        }

        public void ResumeAll()
        {
            ResumeBGM();
            ResumeEffect2D();
            ResumeEffect3D();
        }

        #endregion

        #region 数据库读取音频
        
        /// <summary>
        /// Whole Audio table held in memory after ReadData; GetAudioData searches it linearly.
        /// </summary>
        static List<AudioData> dataList;

        static void ReadData()
        {
            dataList = DbReader.Read<AudioData>(LocalDb.cur.ReadFullTable("Audio"), 20);
        }
        static AudioData GetAudioData(int id)
        {
            return dataList.Find((item) =>
            {
                // Returns the first row with this id, or null when there is none.
                if (id == item.id)
                    return true;
                return false;
            });
        }

        /// <summary>
        ///主线程阻塞加载 (此加载方式在子线程是无效的)
        /// </summary>
        public static AudioClip GetAudio(int id)
        {
            // Sets the shared tempData as a side effect, besides returning the clip.
            tempData = GetAudioData(id);
            if (tempData == null) return null;
            var clip = Resources.Load<AudioClip>(tempData.path);
            if (clip == null)
            {
                Debug.LogWarning("audio id :" + tempData.id + "\tpath:" + tempData.path + "\t do not exist");
                return null;
            }
            return clip;
        }
        /// <summary>
        /// 非阻塞加载
        /// </summary>
        public void GetAudio(int id, Action<AudioClip, AudioMixerGroup> action)
        {
            tempData = GetAudioData(id);
            if (tempData == null)
                return;
            AudioClip clip = Resources.Load<AudioClip>(tempData.path);
            if (clip == null)
                Debug.LogError("audio id :" + tempData.id + "\tpath:" + tempData.path + "\t do not exist");
            else if (action != null)
                action(clip, GetOutPut(tempData.output));
        }

        public static IEnumerator GetAudioSync(int id, Action<AudioClip, AudioMixerGroup> action)
        {
            tempData = GetAudioData(id);
            // Output and path are read from the shared tempData before the first yield, since
            // other lookups overwrite tempData while the coroutine waits.
            var output = GetOutPut(id);
            // Id 0 ends the coroutine silently, without logging and without calling the callback.
            if (id == 0)
                yield break;
            if (tempData == null && id != -1)
            {
                Debug.LogError("Can not found audio with id:" + id);
                yield break;
            }
            var path = tempData.path;
            ResourceRequest req = Resources.LoadAsync<AudioClip>(tempData.path);
            //等待完成
            yield return req.isDone;
            if (id != 0 && req.asset == null)
            {
                Debug.LogError("Can not found audio with id:" + id + "\t" + path);
            }

            var objClip = req.asset as AudioClip;

            // The callback still runs when the asset failed to load, receiving a null clip.
            if (action != null)
                action(objClip, output);
        }
        #endregion



        /// <summary>
        /// Returns null for an unknown id; as a side effect tempData holds that id's row.
        /// </summary>
        public static AudioMixerGroup GetOutPut(int id)
        {
            tempData = GetAudioData(id);
            if (tempData != null)
                return GetOutPut(tempData.output);
            return null;
        }

        public static AudioMixerGroup GetOutPut(string output)
        {
            AudioMixerGroup ret = null;
            // Reads tempData.output and not the parameter, so it must follow a GetAudioData call
            // for the same row; an empty name or missing mixer gives null, leaving the source
            // without a mixer group.
            if (tempData != null && !string.IsNullOrEmpty(output))
            {
                if (Self.audioMixer != null)
                {
                    AudioMixerGroup[] output1 = Self.audioMixer.FindMatchingGroups(tempData.output);

                    if (output1 != null && output1.Length > 0)
                    {
                        // Takes the first group the mixer reports as matching the name.
                        ret = output1[0];
                    }
                }
            }

            return ret;
        }


        public void Log(string str)
        {
            if (showLog)
                Debug.Log(str);
        }


        [ExposeMethod]
        public void FreshVolume()
        {
            // Each category is its option value times the main volume; for example main 0.8 and
            // music 0.5 give a BGM volume of 0.4.
            float main = OptionsMgr.Instance.MainSoundVolume;
            BgmVolume = OptionsMgr.Instance.MusicVolume * main;
            Effects2DVolum = OptionsMgr.Instance.EffectVolume * main;
            EnvVolume = OptionsMgr.Instance.EnvoVolume * main;
            VoiceVolume = OptionsMgr.Instance.VoiceVolume * main;
        }

        void OnDestroy()
        {
            // Cancels a pending BGM swap so its callback never touches this destroyed object's
            // sources.
            if (task != null)
                TaskRunner.Self.CancelTask(task);
        }
    }
}
