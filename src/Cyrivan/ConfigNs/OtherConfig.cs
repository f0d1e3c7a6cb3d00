namespace Cyrivan.ConfigNs
{
    /// <summary>
    /// The game's loose numbers (the one row of the "Other_Config" table), read on first use: how
    /// many days a cut tree stays a stump before it may grow back, the seesaw jump's time scale,
    /// and what an ad in the newspaper costs.
    /// </summary>
    public class OtherConfig : Singleton<OtherConfig>, ISingleton
    {
        public class Row
        {
            [DbReader.DbField("TreeFreshDate", ',')]
            public int treeFreshDate;
            [DbReader.DbField("JumpTimeScale", ',')]
            public float jumpTimeScale;
            [DbReader.DbField("AdvertisementCostGold", ',')]
            public int advertisementCostGold;
        }

        private Row row;

        public int TreeFreshDate
        {
            get { return row.treeFreshDate; }
        }

        public float JumpTimeScale
        {
            get { return row.jumpTimeScale; }
        }

        public int AdvertisementCostGold
        {
            get { return row.advertisementCostGold; }
        }

        void ISingleton.Init()
        {
            SqliteDataReader reader = LocalDb.cur.ReadFullTable("Other_Config");
            row = reader.Read() ? DbReader.ReadItem<Row>(reader) : new Row();
        }
    }
}
