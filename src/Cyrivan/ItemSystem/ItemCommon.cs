namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// The item's data as the rest of the game reads it: the base row plus trade, gift, hold and
    /// equipment columns. Flags are 0 or 1.
    /// </summary>
    public class ItemCommon : ItemBaseConfData
    {
        /// <summary>
        /// "money_count": selling count items brings money.
        /// </summary>
        [DbReader.DbField("sell_price", ',')]
        string sellPrice = "0_1";

        [DbReader.DbField("buy_price", ',')]
        public int BuyPrice;

        [DbReader.DbField("can_sell", ',')]
        int canSell;

        [DbReader.DbField("can_discard", ',')]
        int canDiscard;

        [DbReader.DbField("recycle_tag", ',')]
        public int RecycleTag;

        [DbReader.DbField("is_gift", ',')]
        public int IsGift;

        [DbReader.DbField("gift_model", ',')]
        public string GiftModelPath;

        /// <summary>
        /// Fuel value for machines.
        /// </summary>
        [DbReader.DbField("energy", ',')]
        public int Energy;

        [DbReader.DbField("both_hands", ',')]
        int bothHands;

        [DbReader.DbField("always_on_hand", ',')]
        int alwaysOnHand;

        [DbReader.DbField("intend", ',')]
        public int IntendType;

        /// <summary>
        /// The tags of the interaction targets the item is used on while held (a bucket on a
        /// well); targets with a tag are offered only to an item holding it.
        /// </summary>
        [DbReader.DbField("interact_tags", ',')]
        public int[] InteractFilterTags = new int[0];

        [DbReader.DbField("skills", ',')]
        int[] skills = new int[0];

        /// <summary>
        /// The held item's strokes; null for an item without any, so its holder keeps its own.
        /// </summary>
        public int[] SkillIds
        {
            get { return skills.Length > 0 ? skills : null; }
        }

        /// <summary>
        /// "resPath:boneName" entries split on ';': the first is the held model, the rest extra
        /// models.
        /// </summary>
        [DbReader.DbField("mount", ',')]
        string mount;

        [DbReader.DbField("equip_type", ',')]
        int equipType;

        /// <summary>
        /// The player's level needed to use or wear the item (0 none).
        /// </summary>
        [DbReader.DbField("level", ',')]
        public int Level;

        [DbReader.DbField("durability", ',')]
        public float durability;

        [DbReader.DbField("rate", ',')]
        public float rate = 1f;

        [DbReader.DbField("dig_grid", ',')]
        public int digGridCount = 3;

        [DbReader.DbField("dig_intensity", ',')]
        public float digIntensity = 50f;

        [DbReader.DbField("equip_man", ',')]
        public string equipmentPathMan;

        [DbReader.DbField("equip_woman", ',')]
        public string equipmentPathWoman;

        DoubleInt sellPriceValue;

        public DoubleInt SellPrice
        {
            get
            {
                if (sellPriceValue == null)
                    sellPriceValue = DoubleInt.ParseDoubleId(sellPrice);
                return sellPriceValue;
            }
        }

        public bool CanSell { get { return canSell != 0; } }

        public bool CanDiscard { get { return canDiscard != 0; } }

        public bool HoldInBothHands { get { return bothHands != 0; } }

        public bool AlwaysOnHand { get { return alwaysOnHand != 0; } }

        public ItemEquipType EquipType { get { return (ItemEquipType)equipType; } }

        /// <summary>
        /// Null when the item has no model to hold.
        /// </summary>
        public MountData GetMountData()
        {
            if (string.IsNullOrEmpty(mount))
                return null;
            string[] entries = mount.Split(';');
            MountData main = MountData.Parse(entries[0]);
            main.dataItems = new MountData[entries.Length - 1];
            for (int i = 1; i < entries.Length; i++)
            {
                main.dataItems[i - 1] = MountData.Parse(entries[i]);
            }
            return main;
        }
    }
}
