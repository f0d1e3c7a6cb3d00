namespace Cyrivan.AudioNs
{
    /// <summary>
    /// Ids of the Audio table rows that screens play by name.
    /// </summary>
    public static class AudioConfig
    {
        public static class Bgm
        {
            public const int Bgm012001 = 12001;
        }

        public static class EffectBgm
        {
            public const int Cdm130003 = 130003;
        }

        public static class EffectUI
        {
            public const int OpenP = 1;

            public const int SwitchP = 65;
        }
    }
}
