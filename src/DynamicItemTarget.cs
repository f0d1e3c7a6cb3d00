/*
 * Component placed on each spawned item: it gives the item scaled HP, takes skill hits and serves
 * as its own health indicator. SetData must run before use, since it fills ItemData and the HP
 * maximum that hit handling, drops and the indicator read. Each frame, Update decides whether the
 * indicator should show, and ToggleIndicator adds it to or removes it from IndicatorMgr and calls
 * the focus hook, both only on a change. Hits go through ApplyHpChange, which updates HP and
 * raises OnHpChangeEvent. Once HP falls below zero it also raises OnRemovedItem, drops loot and
 * destroys the object. Subclasses customise behaviour through the virtual hooks.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyrivan.ClashDetectNs;
using CydaLin;
using Pelnorex.OutLineNs;
using System;
using Cyrivan.ClashNs;
using Cyrivan.TipsNs;
using Cyrivan.FeatureNs;
using Cyrivan.EffectNs;
using Cyrivan.ModuleNs;
using Cyrivan.ItemDropNs;
using Cyrivan.AimSystemNs;
using Cyrivan.IndicatorNs;
using Cyrivan.AudioNs;
using Cyrivan.UISystemNs;
using Cyrivan.ACT;
using Cyrivan.SkillNs;
using Cyrivan.ProjectileNs;
using ItemAsset;
using Cyrivan.BuffNs;
using Cyrivan;
using Cyrivan.Missions;

public abstract class DynamicItemTarget: MonoBehaviour, ISkillEffect, ISkillable, ISkillReceivable, IIndicator
{
    float hpMax;
#pragma warning disable 414
    float height;
    protected float curHp;
#pragma warning restore 414

    [SerializeField]
    private bool drawGizmos;

    public MeshRenderer meshRender;
    public MeshFilter meshFilter;

    bool showtips;


    public System.Action<int> OnRemovedItem;
    public System.Action<int, float> OnHpChangeEvent;

    /// <summary>
    /// Returned to the skill system as this item's faction.
    /// </summary>
    public int factionId = 4;

    public virtual AimDeviceEnum AimDevice { get { return AimDeviceEnum.Max; } }

    [SerializeField]
    Vector2 extraSize = new Vector2(0.2f, 0.2f);

    [SerializeField]
    float maxHeight = 3;

    [SerializeField]
    float hpBarDistance = 3;

    public int ItemId { get; private set; }
    public PlaceItemData ItemData { get; private set; }

    public string BoomPath { get; private set; }

    Sufferer suffer;

    public virtual int CanNotCurTipsId
    {
        get { return 100298; }
    }

    public virtual void OnFocusToggle(bool show)
    { }

    public virtual float OnHpChange(float value)
    {
        return value;
    }

    public virtual void OnDropItem(Vector3 vector3, float scaleY)
    { }

    public virtual void OnDestoryItem(string boomPath)
    { }

    public virtual object OnCreateEffect(int id)
    {
        return null;
    }

    public void SetItemId(int id)
    {
        this.ItemId = id;
    }

    void Start()
    {
        // The navmesh cut covers the collider bounds plus padding: bounds of 1 × 2 × 1.5 with the
        // default padding give a 1.2 by 1.7 rectangle, 2 high.
        var bound = Util.GetWorldColliderBounds(transform, true);

        var cut = gameObject.AddComponent<Pathfinding.NavmeshCut>();
        cut.type = Pathfinding.NavmeshCut.MeshType.Rectangle;
        cut.center = bound.center;
        cut.height = bound.size.y;
        cut.rectangleSize.x = bound.size.x + extraSize.x;
        cut.rectangleSize.y = bound.size.z + extraSize.y;

        // The renderer and filter fall back to the first ones found in the children when either is
        // unassigned.
        if (meshRender == null || meshFilter == null)
        {
            meshRender = GetComponentInChildren<MeshRenderer>();
            meshFilter = GetComponentInChildren<MeshFilter>();
        }
    }

    void OnDisable()
    {
        // A disabled item is removed from the indicator manager and loses its focus effects.
        ToggleIndicator(false);
    }

    void OnDrawGizmos()
    {
        if (!drawGizmos)
            return;
        Gizmos.DrawWireCube(meshRender.bounds.center, meshRender.bounds.size);
        Gizmos.DrawLine(meshRender.bounds.center, meshRender.bounds.center + Vector3.up * height / 2);
    }


    void ToggleIndicator(bool show)
    {
        // Acting only on a change keeps IndicatorMgr Add and Remove calls paired and stops
        // OnFocusToggle from repeating.
        if (showtips == show)
            return;
        showtips = show;
        if (show)
            Module<IndicatorMgr>.Self.Add(this);
        else
            Module<IndicatorMgr>.Self.Remove(this);

        OnFocusToggle(show);
    }

    public void SethpBarDistance(float dis)
    {
        // Only ever raises the distance; a current 3 with an argument of 2 stays 3.
        hpBarDistance = Mathf.Max(hpBarDistance, dis);
    }

    public void SetData(PlaceItemData data, float scale, float height, string boomPath)
    {
        this.ItemData = data;
        // HP scales with the placed size: table HP 100 at scale 1.5 gives 150, and current HP
        // starts full.
        hpMax = data.HpMax * scale;
        curHp = hpMax;
        this.height = height;
        BoomPath = boomPath;
    }

    public void SetHp(float hp)
    {
        curHp = hp;
    }

    void Update()
    {
        // Shown only while the matching aim device is active, the player exists, the item is
        // nearer than hpBarDistance and it is that device's clash receiver; any other case hides
        // it.
        if (AimSystem.Self.CurrentAimDeviceId == (int)AimDevice)
        {
            var placeAimDevice = (AimSystem.Self.CurrentAimDevice as PlaceItemAimDevice);
            if (Player.Self == null || Player.Self.actor == null)
            {
                ToggleIndicator(false);
            }
            else if (Vector3.Distance(Player.Self.GamePos, transform.position) >= hpBarDistance)
            {
                ToggleIndicator(false);
            }
            else if (placeAimDevice != null && placeAimDevice.ClashReceiver == this)
            {
                ToggleIndicator(true);
            }
            else
            {
                ToggleIndicator(false);
            }
        }
        else
        {
            ToggleIndicator(false);
        }
    }

    #region ISkillReceivable

    public ISkillReceivable SkillReceiver { get { return this; } }

    public Sufferer GetClashSufferer()
    {
        // Writes into the shared suffer field; calls through ISkillReceivable reach the explicit
        // version below, which returns a new Sufferer instead.
        suffer.dfc = ItemData.Def;
        suffer.antiCritical = 1;
        return suffer;
    }

    Sufferer ISkillReceivable.GetClashSufferer()
    {
        return new Sufferer() { dfc = ItemData.Def, antiCritical = 1 };
    }

    void ISkillReceivable.ApplyHpChange(ISkillCastable caster, HpChange hpChange, HitResult hitInfo)
    {
        // A hit whose attack does not exceed defence changes nothing and only shows the tip text
        // for CanNotCurTipsId.
        if (!hpChange.atkGreaterThanDfc)
        {
            Singleton<TipsMgr>.Instance.Send(TextMgr.GetStr(CanNotCurTipsId), TipsType.System);
            return;
        }

        // The subclass hook may alter the change before it is added; listeners then see the new
        // HP, even when it is negative.
        curHp += OnHpChange(hpChange.value);
        if (OnHpChangeEvent != null)
            OnHpChangeEvent(ItemId, curHp);
        Cyrivan.ModuleNs.Module<AudioModule>.Self.PlayEffect2D(ItemData.HitAudioEffect);

        // Exactly 0 HP keeps the item; only a value below zero destroys it. The removal event runs
        // before Destroy, so the controller still counts this item as a child.
        if (curHp < 0)
        {
            if (OnRemovedItem != null)
                OnRemovedItem(ItemId);
            var pos = transform.position;
            // Loot scales by the average of the three local scale axes and spawns half a unit
            // above the item.
            var scaleY = (transform.localScale.x + transform.localScale.y + transform.localScale.z) / 3;
            Cyrivan.ModuleNs.Module<AudioModule>.Self.PlayEffect2D(ItemData.BoomAudioEffect);
            OnDropItem(pos + Vector3.up / 2, scaleY);
            OnDestoryItem(BoomPath);
            Destroy(gameObject);
        }


    }

    void ISkillReceivable.ApplyBuff(ISkillCastable caster, BuffItem buffItem)
    {
    }

    IShootable ISkillReceivable.GetShootable()
    {
        return null;
    }

    ClashTarget ISkillReceivable.GetClashTarget()
    {
        return null;
    }

    int ISkillReceivable.GetFactionId()
    {
        return factionId;
    }

    void ISkillReceivable.ForcedMove(Vector3 initVelocity, string animation, float minTime)
    {
    }

    int ISkillReceivable.GetMatId()
    {
        return 0;
    }

    bool ISkillable.IsValide()
    {
        // Unity's overloaded equality makes this false once the object is destroyed.
        return this != null;
    }

    void ISkillReceivable.TryDoAction(ACType type, ACTPara para)
    {
    }

    ISkillEffect ISkillable.GetEffectPlayer()
    {
        return this;
    }

    void ISkillable.PlayeAnimation(string animationName)
    {
    }

    void ISkillable.StopAnimation(string animationName)
    {
    }

    Vector3 ISkillable.GetPos()
    {
        return transform.position;
    }

    object ISkillEffect.Create(int id)
    {
        return OnCreateEffect(id);
    }

    #endregion



    void ISkillEffect.Dispose(object effect)
    {
    }

    #region IBloodBar

    Vector3 IIndicator.GetPos()
    {
        // Sits above the mesh centre by half the height, capped at maxHeight: a height of 8 with
        // maxHeight 3 lifts it by 3.
        return meshRender.bounds.center + Vector3.up * Mathf.Min(height / 2, maxHeight);
    }


    string IIndicator.GetText()
    {
        return string.Empty;
    }

    Sprite IIndicator.GetIndicatorInfoIcon()
    {
        return GetIndicatorInfoIcon();
    }

    int IIndicator.GetLvl()
    {
        return 0;
    }

    float IIndicator.GetHpPercent()
    {
        // A fraction of the scaled maximum, so 75 of 150 shows as 0.5.
        return curHp / hpMax;
    }

    BloodBarType IIndicator.GetBloodBarType()
    {
        return BloodBarType.Tree;
    }

    MissionIconType IIndicator.GetMissionIcon()
    {
        return MissionIconType.Max;
    }

    int IIndicator.GetStoreID()
    {
        return 0;
    }

    Transform IIndicator.GetTransform()
    {
        return transform;
    }

    bool IIndicator.IsEngagement()
    {
        return false;
    }

    bool IIndicator.IsPlay()
    {
        return false;
    }

    bool IIndicator.HasItem()
    {
        return false;
    }

    bool IIndicator.IsBigHpBar()
    {
        return IsBigHpBar();
    }

    protected virtual Sprite GetIndicatorInfoIcon() { return null; }

    protected virtual bool IsBigHpBar() { return false; }

    #endregion
}
