namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// A model an actor holds: its resource path, the bone it hangs on, and extra models.
    /// </summary>
    public class MountData
    {
        public string resPath;
        public string boneName;
        public MountData[] dataItems;

        /// <summary>
        /// "resPath:boneName".
        /// </summary>
        public static MountData Parse(string text)
        {
            string[] parts = text.Split(':');
            MountData data = new MountData();
            data.resPath = parts[0].Trim();
            data.boneName = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            return data;
        }
    }
}
