/*
 * Data an on-screen indicator reads from its owner: position, text, icon, level, HP percent and
 * bar type, mission icon, store id and several state flags.
 */
using UnityEngine;
using Cyrivan.Missions;

namespace Cyrivan.IndicatorNs
{
    public enum BloodBarType
    {
        Human,
        Tree
    }

    public interface IIndicator
    {
        Vector3 GetPos();
        string GetText();
        Sprite GetIndicatorInfoIcon();
        int GetLvl();
        float GetHpPercent();
        BloodBarType GetBloodBarType();
        MissionIconType GetMissionIcon();
        int GetStoreID();
        Transform GetTransform();
        bool IsEngagement();
        bool IsPlay();
        bool HasItem();
        bool IsBigHpBar();
    }

    /// <summary>
    /// Indicator icon kinds. Max is nine, the number of icons before it.
    /// </summary>
    public enum Icon
    {
        TrunkTalk,
        TrunkGetable,
        TrunkAccomplish,

        BranchTalk,
        BranchGetable,
        BranchAccomplish,
        LoveDate,
        Play,
        GatherItem,
        Max
    }
}
