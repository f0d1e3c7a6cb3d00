/*
 * Static helpers that pass a parameter string, a level multiple or a fixed add value straight to
 * the given Modifier, changing that modifier in place.
 */
using UnityEngine;

namespace Cyrivan.FeatureNs
{
    public class ModifierFactory
    {
        public ModifierFactory()
        {

        }

        public static void UpdateModifier(Modifier modifier, string param)
        {
            modifier.SetParam(param);
        }

        public static void UpdateModifier(Modifier modifier, int multiple)
        {
            modifier.SetMultiple(multiple);
        }

        public static void UpdateAddFixedValueModifier(Modifier modifier, float addValue)
        {
            modifier.UpdateValue(addValue);
        }
    }
}
