using Cyrivan.UISystemNs.UIBase.KeyHint;

namespace Cyrivan.IndicatorNs
{
    /// <summary>
    /// One key hint of the interaction tooltip: what the action does and the key that does it on
    /// each device.
    /// </summary>
    public class TooltipItem
    {
        public string description;
        public UIKeyHintBase.PS4Key ps4Key;
        public UIKeyHintBase.XboxKey xboxKey;

        public UIKeyHintBase.PCKey PcKey { get; private set; }

        /// <summary>
        /// The key's name as the binding gives it; shown on the key when PcKey is a keyboard key.
        /// </summary>
        public string PcKeyName { get; private set; }

        /// <summary>
        /// The binding's own name of the key (the input debug panel lists it).
        /// </summary>
        public string internalPcKeyName
        {
            get { return PcKeyName; }
        }

        public void SetPcKey(string buttonName)
        {
            PcKeyName = buttonName;
            PcKey = UIKeyHintBase.PcKeyOf(buttonName);
        }
    }
}
