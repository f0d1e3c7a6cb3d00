/*
 * Wraps one script value with its type tag: Parse builds one from text, the explicit casts read it
 * as int, float, bool, string or Vector3, the operators compare two values, and Store and Restore
 * save it as type plus text. Saving goes through ToString and back through Parse, so each type
 * must print in a form Parse reads again.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace MiraFen
{
    /// <summary>
    /// A script value: an int, float, bool, string or Vector3. Numbers compare and convert across
    /// int and float; the casts give the value as the type the reader asks for.
    /// </summary>
    public class VarValue
    {
        /// <summary>
        /// Var asks for a literal of whatever type its text shows (int, float, bool, else string).
        /// </summary>
        public enum EType
        {
            Int,
            Float,
            Bool,
            String,
            Vector3,
            Var,
        }

        private EType mType;
        private object mValue;

        public VarValue(int v) { mType = EType.Int; mValue = v; }
        public VarValue(float v) { mType = EType.Float; mValue = v; }
        public VarValue(bool v) { mType = EType.Bool; mValue = v; }
        /// <summary>
        /// A null string is kept as empty, so mValue is never null and ToString never fails.
        /// </summary>
        public VarValue(string v) { mType = EType.String; mValue = v ?? string.Empty; }
        public VarValue(Vector3 v) { mType = EType.Vector3; mValue = v; }

        public EType Type { get { return mType; } }

        /// <summary>
        /// Only Int and Float count as numbers; bools, strings and vectors compare as text.
        /// </summary>
        private bool IsNumber { get { return mType == EType.Int || mType == EType.Float; } }

        /// <summary>
        /// A literal from script text; an empty text gives the type's default.
        /// "x,y,z" reads as a Vector3.
        /// </summary>
        public static VarValue Parse(string text, EType type)
        {
            // Parsing is culture-invariant, so "1.5" reads as one and a half whatever the
            // machine's locale.
            text = text == null ? string.Empty : text.Trim();
            CultureInfo ci = CultureInfo.InvariantCulture;
            switch (type)
            {
                case EType.Int:
                    return new VarValue(text.Length == 0 ? 0 : int.Parse(text, ci));
                case EType.Float:
                    return new VarValue(text.Length == 0 ? 0f : float.Parse(text, ci));
                case EType.Bool:
                    // Anything but "1" or "true" in any case, including "yes", reads as false.
                    return new VarValue(text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase));
                case EType.Vector3:
                    if (text.Length == 0)
                    {
                        return new VarValue(Vector3.zero);
                    }
                    // Only the first three comma parts are used; fewer than three throws
                    // IndexOutOfRangeException.
                    string[] p = text.Split(',');
                    return new VarValue(new Vector3(float.Parse(p[0], ci), float.Parse(p[1], ci), float.Parse(p[2], ci)));
                case EType.Var:
                    int i;
                    float f;
                    bool b;
                    // Tried in order int, float, bool, then string: "3" gives Int 3, "3.5" Float
                    // 3.5, "True" Bool true, "abc" String.
                    if (int.TryParse(text, NumberStyles.Integer, ci, out i))
                    {
                        return new VarValue(i);
                    }
                    if (float.TryParse(text, NumberStyles.Float, ci, out f))
                    {
                        return new VarValue(f);
                    }
                    if (bool.TryParse(text, out b))
                    {
                        return new VarValue(b);
                    }
                    return new VarValue(text);
                // String keeps the trimmed text, so a string with outer spaces comes back trimmed
                // after Store and Restore.
                default:
                    return new VarValue(text);
            }
        }

        public static explicit operator int(VarValue v)
        {
            switch (v.mType)
            {
                case EType.Int: return (int)v.mValue;
                // Float to int truncates toward zero: 2.9 gives 2, -2.9 gives -2.
                case EType.Float: return (int)(float)v.mValue;
                case EType.Bool: return (bool)v.mValue ? 1 : 0;
                // String text must be an integer literal, or int.Parse throws.
                case EType.String: return int.Parse((string)v.mValue, CultureInfo.InvariantCulture);
            }
            throw new InvalidCastException("script value " + v + " is not a number");
        }

        public static explicit operator float(VarValue v)
        {
            // Unlike the int cast, this one does not read a bool as a number; a bool throws.
            switch (v.mType)
            {
                case EType.Int: return (int)v.mValue;
                case EType.Float: return (float)v.mValue;
                case EType.String: return float.Parse((string)v.mValue, CultureInfo.InvariantCulture);
            }
            throw new InvalidCastException("script value " + v + " is not a number");
        }

        public static explicit operator bool(VarValue v)
        {
            // Strings and vectors are not read as bools and throw.
            switch (v.mType)
            {
                case EType.Bool: return (bool)v.mValue;
                case EType.Int: return (int)v.mValue != 0;
                case EType.Float: return (float)v.mValue != 0f;
            }
            throw new InvalidCastException("script value " + v + " is not a bool");
        }

        public static explicit operator string(VarValue v)
        {
            // Never throws, since every type prints through ToString.
            return v.ToString();
        }

        public static explicit operator Vector3(VarValue v)
        {
            if (v.mType != EType.Vector3)
            {
                throw new InvalidCastException("script value " + v + " is not a position");
            }
            return (Vector3)v.mValue;
        }

        /// <summary>
        /// These let plain C# values be assigned directly, as Functor does with mTarget.Value = a +
        /// b.
        /// </summary>
        public static implicit operator VarValue(int v) { return new VarValue(v); }
        public static implicit operator VarValue(float v) { return new VarValue(v); }
        public static implicit operator VarValue(bool v) { return new VarValue(v); }
        public static implicit operator VarValue(string v) { return new VarValue(v); }

        public static bool operator >(VarValue lhs, VarValue rhs)
        {
            // Int 2 and Float 2.5 compare as numbers, so 2 < 2.5 holds; anything else compares
            // ordinal text, so "10" < "9".
            if (lhs.IsNumber && rhs.IsNumber)
            {
                return (float)lhs > (float)rhs;
            }
            return string.CompareOrdinal(lhs.ToString(), rhs.ToString()) > 0;
        }

        public static bool operator <(VarValue lhs, VarValue rhs)
        {
            if (lhs.IsNumber && rhs.IsNumber)
            {
                return (float)lhs < (float)rhs;
            }
            return string.CompareOrdinal(lhs.ToString(), rhs.ToString()) < 0;
        }

        public static bool operator ==(VarValue lhs, VarValue rhs)
        {
            if (ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
            {
                return false;
            }
            if (lhs.IsNumber && rhs.IsNumber)
            {
                // Int 3 equals Float 3.0; a number and a non-number, like Int 1 and Bool true, are
                // never equal.
                return (float)lhs == (float)rhs;
            }
            // Same-type non-numbers compare by value, so two strings match on content.
            return lhs.mType == rhs.mType && lhs.mValue.Equals(rhs.mValue);
        }

        public static bool operator !=(VarValue lhs, VarValue rhs)
        {
            return !(lhs == rhs);
        }

        public override string ToString()
        {
            if (mType == EType.Float)
            {
                // Float and Vector3 print with the invariant culture, matching the invariant
                // parsing in Parse; a Vector3 prints as "x,y,z", the form Parse splits.
                return ((float)mValue).ToString(CultureInfo.InvariantCulture);
            }
            if (mType == EType.Vector3)
            {
                Vector3 p = (Vector3)mValue;
                return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", p.x, p.y, p.z);
            }
            return mValue.ToString();
        }

        public void Store(BinaryWriter w)
        {
            // The type goes first as an int so Restore knows how to parse the text that follows.
            w.Write((int)mType);
            w.Write(ToString());
        }

        public static VarValue Restore(BinaryReader r)
        {
            EType type = (EType)r.ReadInt32();
            // A Bool saved as "True" or "False" comes back through the case-insensitive "true"
            // check in Parse.
            return Parse(r.ReadString(), type);
        }
    }
}
