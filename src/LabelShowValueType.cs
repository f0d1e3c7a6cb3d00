using UnityEngine;

public enum LabelShowValueType
{
    /// <summary>
    /// Explicit values 0 to 3; keep them fixed wherever they are stored as numbers.
    /// </summary>
    FeatureInt = 0, //"特性int"
    FeatureFloat = 1, //"特性float"
    FeaturePercent = 2, //"特性range限制百分比"
    FeatureApplyValue = 3, //"特性应用值"
}
