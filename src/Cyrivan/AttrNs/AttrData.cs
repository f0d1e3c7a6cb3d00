/*
 * Holds one float per AttrType and one flag per Status in arrays indexed by the enum value. It
 * offers get and set by type, named shortcuts and a whole copy from another AttrData.
 */
using System;

namespace Cyrivan.AttrNs
{
    /// <summary>
    /// An actor's attributes (one value per AttrType) and statuses (one flag per Status), as a
    /// constant row gives them and as modifiers change them.
    /// </summary>
    public class AttrData : IModifiableObject<AttrData>
    {
        /// <summary>
        /// One attribute's amount, as modifiers list them.
        /// </summary>
        public class Value
        {
            public AttrType type;
            public float value;
        }

        /// <summary>
        /// Sized by AttrType.Max, so every type below Max has a slot, starting at 0.
        /// </summary>
        private float[] values = new float[(int)AttrType.Max];

        /// <summary>
        /// Starts all false; RawConstAttrFactory sets no status, so a new constant row has every
        /// status off.
        /// </summary>
        private bool[] status = new bool[(int)Status.Max];

        public float Get(AttrType type)
        {
            return values[(int)type];
        }

        public void Set(AttrType type, float value)
        {
            values[(int)type] = value;
        }

        public bool Get(Status s)
        {
            return status[(int)s];
        }

        public void Set(Status s, bool value)
        {
            status[(int)s] = value;
        }

        public void Set(AttrData t)
        {
            // Copies values, not references, so later changes to t do not reach this object.
            Array.Copy(t.values, values, values.Length);
            Array.Copy(t.status, status, status.Length);
        }

        public float Attack { get { return Get(AttrType.Attack); } }

        public float CpMax { get { return Get(AttrType.CpMax); } }

        public float Critical { get { return Get(AttrType.Critical); } }

        public float Defence { get { return Get(AttrType.Defence); } }

        public float HpMax { get { return Get(AttrType.HpMax); } }

        public float AntiCritical { get { return Get(AttrType.AntiCritical); } }

        public float VpMax { get { return Get(AttrType.VpMax); } }

        public bool Dizzy { get { return Get(Status.Dizzy); } }

        public bool Freeze { get { return Get(Status.Freeze); } }

        public bool Stoic { get { return Get(Status.Stoic); } }

        public bool Invincible { get { return Get(Status.Invincible); } }
    }
}
