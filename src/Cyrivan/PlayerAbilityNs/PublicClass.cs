/*
 * Models a player's ability table as nested growable arrays: a table of trees, each tree a row of
 * groups, and each group a row of items built from AbilityData rows. In InitPoint, each
 * AbilityItem registers one modifier per Para_List entry with FeatureModule, and every later point
 * change is pushed to those modifiers. Groups cap the total points of their items, and trees lock
 * each group until all earlier groups are full. AbilityTable.Init sets the group caps and must run
 * after the arrays are filled; Update recomputes the locks.
 */
using System;
using UnityEngine;

namespace Cyrivan.PlayerAbilityNs
{
    /// <summary>
    /// Starts with no storage, so every index throws until Length is set.
    /// </summary>
    public class MyArray<T>
    {
        private T[] items;

        public MyArray()
        {

        }

        public T this[int index]
        {
            get
            {
                if (items == null || index < 0 || index >= items.Length)
                {
                    throw new IndexOutOfRangeException();
                }
                return items[index];
            }

            set
            {
                if (items == null || index < 0 || index >= items.Length)
                {
                    throw new IndexOutOfRangeException();
                }

                items[index] = value;
            }
        }

        public int Length
        {
            get
            {
                if (items == null)
                {
                    return 0;
                }
                return items.Length;
            }

            // Setting Length only allocates or grows the storage; a smaller value is ignored. New
            // slots hold default(T), which is null for the ability classes.
            set
            {
                if (items == null)
                {
                    items = new T[value];
                    return;
                }
                else
                {
                    if (items.Length < value)
                    {
                        Array.Resize<T>(ref items, value);
                    }
                }
            }
        }
    }

    public class AbilityData
    {
        [DbReader.DbField("Branch", ',')]
        public int treeIndex;
        [DbReader.DbField("Class", ',')]
        public int groupIndex;
        [DbReader.DbField("Number", ',')]
        public int itemIndex;
        [DbReader.DbField("Upper_Limit", ',')]
        public int maxPoint;
        [DbReader.DbField("Icon", ',')]
        public string icon;
        [DbReader.DbField("Name", ',')]
        public int nameTextId;
        [DbReader.DbField("Description", ',')]
        public int descTextId;

        //multi modifiers
        [DbReader.DbField("Para_List", ';')]
        public string[] paraList;
    }

    public class AbilityItem
    {
        private AbilityData refData;

        private int point;

        /// <summary>
        /// Ids returned by FeatureModule.AddModifier, one for each accepted Para_List entry, in
        /// that order.
        /// </summary>
        public System.Collections.Generic.List<int> relatedModifierId;

        public AbilityItem(AbilityData refData)
        {
            this.refData = refData;
            relatedModifierId = new System.Collections.Generic.List<int>();
        }

        private int MaxPoint
        {
            get { return refData.maxPoint; }
        }

        private int descTextId
        {
            get { return refData.descTextId; }
        }

        public string[] ModifierParam
        {
            get { return refData.paraList; }
        }

        public int Point
        {
            get
            {
                return point;
            }
        }

        public bool IsMax
        {
            get
            {
                // Uses equality, so a point set above the cap through SetPoint does not count as
                // max.
                return point == MaxPoint;
            }
        }

        /// <summary>
        /// Raises the point by one only while it is below the cap. It goes through SetPoint so the
        /// related modifiers follow the change.
        /// </summary>
        public bool AddPoint()
        {
            if (this.point < this.MaxPoint)
            {
                SetPoint(this.point + 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts any value without checking the cap and forwards it to each modifier registered
        /// by InitPoint. Before InitPoint runs, the list is empty and only the field changes.
        /// </summary>
        public void SetPoint(int point)
        {
            this.point = point;
            for (int i = 0; i < this.relatedModifierId.Count; i++)
            {
                Cyrivan.ModuleNs.Module<Cyrivan.FeatureNs.FeatureModule>.Self.UpdateModifier(this.relatedModifierId[i], point);
            }
        }

        /// <summary>
        /// Must run before SetPoint can have any effect. It creates the modifiers at the starting
        /// point and keeps every id that is not InvalideId. Calling it a second time registers and
        /// appends another set of modifiers.
        /// </summary>
        public void InitPoint(int point)
        {
            this.point = point;
            for (int i = 0; i < this.ModifierParam.Length; i++)
            {
                int refId = Cyrivan.ModuleNs.Module<Cyrivan.FeatureNs.FeatureModule>.Self.AddModifier(this.ModifierParam[i], point);
                if (refId != Cyrivan.FeatureNs.ModifierGroupFactory.InvalideId)
                    this.relatedModifierId.Add(refId);
            }
        }

        public string GetDesc()
        {
            if (this.point <= 0)
                return null;
            string desc = TextMgr.GetStr(descTextId);
            // Each modifier fills in the text returned by the previous one, in registration order.
            for (int i = 0; i < relatedModifierId.Count; i++)
            {
                desc = Cyrivan.ModuleNs.Module<Cyrivan.FeatureNs.FeatureModule>.Self.FillDesc(relatedModifierId[i], desc);
            }
            return desc;
        }

        public string GetNextDesc()
        {
            // At or above the cap there is no next level, so null is returned.
            if (this.point >= this.MaxPoint)
                return null;
            string desc = TextMgr.GetStr(descTextId);
            for (int i = 0; i < relatedModifierId.Count; i++)
            {
                desc = Cyrivan.ModuleNs.Module<Cyrivan.FeatureNs.FeatureModule>.Self.FillNextDesc(relatedModifierId[i], desc);
            }
            return desc;
        }

        public string GetIcon()
        {
            return refData.icon;
        }

        public string GetName()
        {
            return TextMgr.GetStr(refData.nameTextId);
        }

        public string GetPointStr()
        {
            return string.Format("{0}/{1}", this.point, this.MaxPoint);
        }
    }

    public class AbilityGroup : MyArray<AbilityItem>
    {
        /// <summary>
        /// Caps the sum of item points in this group; AbilityTree.SetGroupMaxPoint overwrites this
        /// default.
        /// </summary>
        private int maxPoint = 5;

        public AbilityGroup()
        {
        }

        public void SetMaxPoint(int maxPoint)
        {
            this.maxPoint = maxPoint;
        }

        /// <summary>
        /// Every slot up to Length must hold an item, because reading Point on an empty slot
        /// throws.
        /// </summary>
        public int GetPoint()
        {
            int point = 0;
            for (int i = 0; i < Length; i++)
            {
                point += this[i].Point;
            }
            return point;
        }

        /// <summary>
        /// Checks run in order: the index is in range, the group total is below its cap, then the
        /// item's own cap. Example: a group with cap 5 and items at 2 and 3 refuses any further
        /// point.
        /// </summary>
        public bool AssignPoint(int itemIndex)
        {
            if (itemIndex < 0 || itemIndex >= Length)
            {
                return false;
            }

            if (IsMax())
            {
                return false;
            }
            return this[itemIndex].AddPoint();
        }

        public bool IsMax()
        {
            return GetPoint() >= maxPoint;
        }

        /// <summary>
        /// Set by AbilityTree.Update; it is true while an earlier group in the same tree is not
        /// full.
        /// </summary>
        public bool Locked
        {
            get;
            set;
        }

        public string GetPointStr()
        {
            return string.Format("{0}/{1}", this.GetPoint(), this.maxPoint);
        }
    }

    public class AbilityTree : MyArray<AbilityGroup>
    {
        const int MaxNormalPoint = 5;
        const int MaxFinalPoint = 1;

        public AbilityTree() : base()
        {
        }

        /// <summary>
        /// Example: with four groups, groups 0 to 2 get cap 5 and group 3 gets cap 1.
        /// </summary>
        public void SetGroupMaxPoint()
        {
            for (int i = 0; i < Length; i++)
            {
                if (i != Length - 1)
                    this[i].SetMaxPoint(MaxNormalPoint);
                else
                    this[i].SetMaxPoint(MaxFinalPoint);
            }
        }

        /// <summary>
        /// The first group is always unlocked, and once a group is below its cap every later group
        /// is locked. Example: if group 0 is full and group 1 has 3 of 5, group 1 stays open and
        /// groups 2 and 3 are locked.
        /// </summary>
        public void Update()
        {
            bool preMax = true;
            for (int i = 0; i < Length; i++)
            {
                this[i].Locked = !preMax;
                if (!this[i].IsMax())
                    preMax = false;
            }
        }
    }

    public class AbilityTable : MyArray<AbilityTree>
    {
        public AbilityTable()
        {
        }

        public void Update()
        {
            for (int i = 0; i < this.Length; i++)
            {
                this[i].Update();
            }
        }

        /// <summary>
        /// Each tree's Length must be set and its groups filled first, or this[i] throws or
        /// SetMaxPoint is called on a null group.
        /// </summary>
        public void Init()
        {
            for (int i = 0; i < Length; i++)
            {
                this[i].SetGroupMaxPoint();
            }
        }
    }
}
