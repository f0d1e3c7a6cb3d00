/*
 * Holds one row of placeable-object data read through DbReader. Each private field is bound to a
 * named column with a comma separator argument and exposed through a read-only property.
 */
using Placeable;
using static Cyrivan.DbReader;

public class PlaceItemData
{
 
    
    [DbField("Prefab_Path", ',')]
    string path;
    [DbField("drop_Type", ',')]
    int dropType;
    [DbField("Defence", ',')]
    float def;
    [DbField("HP_Max", ',')]
    float hpMax;
    [DbField("Drop_ID", ',')]
    int dropId;
    [DbField("Extra_Type", ',')]
    int extraActorType;
    [DbField("Extra_ID", ',')]
    int extraActorID;
    [DbField("Extra_Rate", ',')]
    float extraActorRate;
    [DbField("Boom_Effect", ',')]
    string boomPath;
    [DbField("Faction_ID", ',')]
    int factionId;
    [DbField("Hit_Audio", ',')]
    int hitAudioEffect;
    [DbField("Boom_Audio", ',')]
    int boomAudioEffect;

    [DbField("Extra_DropRate", ',')]
    float extraDropItemRate;
    [DbField("Extra_DropID", ',')]
    int extraDropItemId;


    #region InerFace

    /// <summary>
    /// Id is the prefab path's string hash, so rows with equal paths share an Id, and a null path
    /// throws.
    /// </summary>
    public int Id { get { return path.GetHashCode(); } }

    public float Def
    {
        get { return def; }
    }
    public float HpMax
    {
        get { return hpMax; }
    }
    public int DropId
    {
        get { return dropId; }
    }
    public string BoomPath
    {
        get { return boomPath; }
    }
    /// <summary>
    /// Casts the raw Extra_Type integer to PlaceItemDropType without checking that the value is
    /// defined.
    /// </summary>
    public PlaceItemDropType DropActorType
    {
        get { return (PlaceItemDropType)extraActorType; }
    }
    public float ExtraActorRate
    {
        get { return extraActorRate; }
    }
    public int FactionId
    {
        get { return factionId; }
    }

    public int ExtraActorID
    {
        get { return extraActorID; }
    }

    public int HitAudioEffect
    {
        get { return hitAudioEffect; }
    }

    public int BoomAudioEffect
    {
        get { return boomAudioEffect; }
    }
    /// <summary>
    /// Group returns the drop_Type column rather than a separate group field.
    /// </summary>
    public int Group
    {
        get { return dropType; }
    }

    public int ExtraDropItemId
    {
        get { return extraDropItemId; }
    }

    public float ExtraDropItemRate
    {
        get { return extraDropItemRate; }
    }
    #endregion
}
