namespace Cyrivan.ItemSystem
{
    //物品类别
    public enum ItemType
    {
        Equipment = 0,      //装备
        Material = 1,       //原材料
        TaskProp = 2,       //任务道具
        Food = 3,           //食物
        ProductionBook = 4, //设计图
        Other = 5,          //其它
        Home = 6,           //基地
        Seed = 7,           //种子
        FarmItem = 8,       //农场小动物
        FarmNormalItem = 9, //农场小物品
        FarmFloor = 10,     //农场地板
        BoxItem = 11,       //箱子
        Nutrient = 12,      //肥料
        NutrientContainer = 13,  //肥料桶
        HomeSystemUnit = 14,     //基地部件
        Max,
    }

    public enum HomeItemType
    {
        Normal = 0,                 //普通基地家具
        Storeage = 1,               //仓库
        Fan = 2,                    //基地风扇
        FishBowl = 3                //鱼缸
    }

    public enum HomeFeatureItemType
    {
        Large,
        Medium,
        Small,
        Max
    }

    /// <summary>
    /// None is 2, after the two real floor kinds.
    /// </summary>
    public enum FarmFloorType
    {
        Power = 0,
        Water = 1,
        None = 2
    }

    /// <summary>
    /// Values come from position, so new machine types go at the end.
    /// </summary>
    public enum FarmNormalItemType
    {
        Normal,                // 普通家具
        Automata,              // 机器人
        WorkTable,             // 制作台
        CreationPlace,         // 制作器
        PowerMachine,          // 发电机
        BufferMachine,         // 缓冲仓
        CookMachine,           // 烹饪锅
        DryingMachine,         // 烤肠机
        Home,                  // 农场基地
        PlantingBox,           // 种植盒
        Cistern,                // 一个水槽给植物吸收
    }

    //装备类型
    public enum ItemEquipType
    {
        Weapon = 0,     //武器
        Helmet = 1,     //头盔
        Cloth = 2,      //衣服
        Shoe = 3,       //鞋子
        Accessory = 4   //饰品
    }
}
