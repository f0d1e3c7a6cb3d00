using UnityEngine;
using Cyrivan;
using Cyrivan.CompoundSystem;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;

/// <summary>
/// The workshop's bench, beside its smithing model: the player's interact opens the smithing
/// screen ("SythnessGame"), leaving for it to pull the workshop's level ("SythnessGame") and that
/// the bench can make things, at its own level ("CanSynthesis"); each waits two seconds.
/// </summary>
[RequireComponent(typeof(PlayerTargetMultiAction))]
public class SynthesisMachineCtr : MonoBehaviour
{
    [SerializeField]
    private SynthesisLevelEnum level = SynthesisLevelEnum.High;

    private PlayerTargetMultiAction playerTarget;

    void Start()
    {
        playerTarget = GetComponent<PlayerTargetMultiAction>();
        playerTarget.SetAction(ActionType.ActionInteract, 901604);
        playerTarget.TriggerEvent += Handler;
    }

    void OnDestroy()
    {
        if (playerTarget != null)
            playerTarget.TriggerEvent -= Handler;
    }

    void Handler(ActionType type)
    {
        MessageManager.Instance.Dispatch("SythnessGame", new object[] { Module<AutomataMgr>.Self.SynthesisLevel }, DispatchType.MANUAL, 2f);
        MessageManager.Instance.Dispatch("CanSynthesis", new object[] { level }, DispatchType.MANUAL, 2f);
        MessageManager.Instance.Dispatch("SythnessGame", null, DispatchType.IMME);
    }
}
