/*
 * Native input types: the transport kind, startup options, and a four-part version number.
 */
namespace InControl
{
    /// <summary>
    /// Backed by ushort, so each value takes two bytes instead of the default four.
    /// </summary>
    public enum NativeDeviceTransportType : ushort
    {
        Unknown,
        USB,
        Bluetooth
    }

    public struct NativeInputOptions
    {
        public ushort updateRate;
        public bool enableXInput;
        public bool preventSleep;
    }

    public struct NativeVersionInfo
    {
        public uint major;
        public uint minor;
        public uint patch;
        public uint build;
    }
}
