/*
 * Extends the post-processing behaviour to optionally clone its profile and to turn bloom off in
 * voxel dungeon scenes and back on elsewhere. It also keeps eye adaptation off for the first frame
 * a profile is seen and keeps motion blur in step with the options setting.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.DungeonModuleNs;
using Cyrivan.OptionNs;

public class PostProcessingCtr : PostProcessingBehaviour
{
    [SerializeField]
    bool clone = false;

    private int profileId;
    private bool eyeAdaptationEnable;

    // Use this for initialization
    void Start()
    {
        // Set on the profile assigned at this moment, before any clone; OnDestroy resets the flags
        // to None.
        profile.hideFlags = (HideFlags.DontSaveInBuild | HideFlags.DontSaveInEditor | HideFlags.DontUnloadUnusedAsset);
        if (clone)
        {
            profile = GameObject.Instantiate(profile);
        }
        // Removed in OnDestroy, but only while the module still exists.
        Module<ScenarioModule>.Self.EndLoadEventor += OnSceneChange;
    }

    void OnSceneChange(ScenarioModule.Arg arg)
    {
        bool isVoxelScene = Module<VoxelDungeonManager>.Self.IsVoxelScene(arg.toScenarioName);

        // Bloom is written only when it differs from what the new scene needs.
        if (profile.bloom.enabled && isVoxelScene)
        {
            profile.bloom.enabled = false;
        }
        else if (!profile.bloom.enabled && !isVoxelScene)
        {
            profile.bloom.enabled = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // When the profile object changes, its eye adaptation state is remembered and switched
        // off. On the next frame the ids match, so a remembered true is written back.
        if (profileId != profile.GetInstanceID())
        {
            eyeAdaptationEnable = profile.eyeAdaptation.enabled;
            profile.eyeAdaptation.enabled = false;
        }
        else if (profile.eyeAdaptation.enabled != eyeAdaptationEnable)
        {
            profile.eyeAdaptation.enabled = eyeAdaptationEnable;
        }
        profileId = profile.GetInstanceID();

        // The option value is cast to bool, and the profile is written only when it differs.
        if (profile.motionBlur.enabled != (bool)OptionsMgr.Instance.MotionBlur)
        {
            profile.motionBlur.enabled = (bool)OptionsMgr.Instance.MotionBlur;
        }
    }

    void OnDestroy()
    {
        profile.hideFlags = HideFlags.None;
        if (Module<ScenarioModule>.Self != null)
            Module<ScenarioModule>.Self.EndLoadEventor -= OnSceneChange;
    }
}
