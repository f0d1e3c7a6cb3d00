/*
 * Stone item behaviour built on the dynamic item target. On destruction it drops extra loot scaled
 * by feature modifiers, and while focused it shows an outline and a larger health bar. Every HP
 * change also flashes its emission. The flash is set up lazily on the first hit: one shared
 * Tweener drives one material colour tween per material slot of the renderer, so each later hit
 * only has to enable that tweener.
 */
using Cyrivan;
using UnityEngine;
using Cyrivan.ClashDetectNs;
using CydaLin;
using CydaLin.Tween;
using Pelnorex.OutLineNs;
using System;
using System.Collections.Generic;
using Cyrivan.ClashNs;
using Cyrivan.FeatureNs;
using Cyrivan.EffectNs;
using Cyrivan.ModuleNs;
using Cyrivan.ItemDropNs;
using Cyrivan.AimSystemNs;
using Cyrivan.UISystemNs;

public class DStoneItemTarget : DynamicItemTarget
{
    bool focused;
    OutLine outLine;
    Tweener tw;
    [SerializeField] bool colorEffect = true;
    List<TweenMaterialColor> matTws;


    public override AimDeviceEnum AimDevice
    {
        get { return AimDeviceEnum.Stone; }
    }

    public override int CanNotCurTipsId
    {
        get { return 100298; }
    }

    public override object OnCreateEffect(int id)
    {
        var pos = meshFilter.sharedMesh.bounds.ClosestPoint(Cyrivan.ModuleNs.Module<Cyrivan.Player>.Self.GamePos);
        pos.y = Mathf.Clamp(pos.y, 0, 0.4f);

        // The effect is spawned at the aim system's current focus point, not on the item itself.
        return Module<EffectMgr>.Self.Create(Cyrivan.ModuleNs.Module<AimSystem>.Self.FocusPoint, id, 0, 0);
    }

    public override void OnDropItem(Vector3 pos, float scale)
    {
        // The drop multiplier is one plus the feature bonus; for example, a bonus of 0.2 with an
        // average scale of 1.5 scales the main drop list by 1.8.
        var r =1 +Cyrivan.ModuleNs.Module<Cyrivan.FeatureNs.FeatureModule>.Self.ModifyFloat(Cyrivan.FeatureNs.FeatureType.QuarryStoneDrop, new object[] { 1f });
        Cyrivan.ModuleNs.Module<ItemDropManager>.Self.DropItemListById(ItemData.DropId, pos, -1f, true, string.Empty, string.Empty, true, 1.75f, false, scale*r);
        // The extra-drop chance is the table rate plus its feature modifier; a sum of 1 or more
        // always passes the roll, and the extra list always uses scale 1.
        var n = ItemData.ExtraDropItemRate + Cyrivan.ModuleNs.Module<Cyrivan.FeatureNs.FeatureModule>.Self.ModifyFloat(Cyrivan.FeatureNs.FeatureType.QuarryStoneExtraDrop, new object[] { ItemData.ExtraDropItemRate });
        if (UnityEngine.Random.Range(0f, 1f) <= n)
            Cyrivan.ModuleNs.Module<ItemDropManager>.Self.DropItemListById(ItemData.ExtraDropItemId, pos, -1f, true, string.Empty, string.Empty, true, 1.75f, false,1f);
    }

    public override float OnHpChange(float value)
    {
        // Base returns the change unchanged; the flash runs for every HP change routed here,
        // whatever its sign.
        var ret= base.OnHpChange(value);
        HitEffect();
        return ret;
    }

    public override void OnFocusToggle(bool show)
    {
        focused = show;
        // The outline component is added only on the first show; a hide before any show leaves it
        // absent and only hides the shared outline effect.
        if (outLine == null && show)
        {
            outLine = meshRender.gameObject.AddComponent<OutLine>();
            outLine.isCull = false;
        }
        if (outLine != null)
            outLine.enabled = show;
        if (show)
            OutLineEffectCtr.ShowOutline(null);
        else
            OutLineEffectCtr.HideOutline(null);
    }

    protected override bool IsBigHpBar()
    {
        // The health bar is drawn large exactly while the outline focus is on.
        return focused;
    }

    protected override Sprite GetIndicatorInfoIcon()
    {
        return "headIcon/DungeonBuilding".GetSpriteByPath();
    }

    void InitEffect()
    {
        if (!colorEffect)
            return;
        tw = gameObject.AddComponent<Tweener>();
        // Each hit flashes emission from black to half white over 0.15 seconds, playing forward
        // once.
        tw.duration = 0.15f;
        tw.wrapMode = CydaLin.Tween.WrapMode.Once;
        tw.playMode = CydaLin.Tween.PlayMode.Forward;
        for (int i = 0; i < meshRender.sharedMaterials.Length; i++)
        {
            var mt = gameObject.AddComponent<TweenMaterialColor>();
            mt.tweener = tw;
            mt.property.renderer = meshRender;
            mt.property.materialIndex = i;
            mt.property.materialType = MaterialType.Emission;
            mt.property.propertyName = "_EmissionColor";
            mt.from = Color.black;
            mt.to = Color.white * 0.5f;
        }
    }
    [ExposeMethod]
    void HitEffect()
    {
        if (!colorEffect)
            return;
        if (tw == null)
            InitEffect();
        if (tw == null)
            return;
        
        tw.enabled = true;
    }
}
