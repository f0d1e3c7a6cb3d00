/*
 * Scene name constants grouped by stage, so callers refer to a scene through a named field.
 */
namespace Cyrivan
{
    /// <summary>
    /// Every member is const, so each value is a compile-time string read through the type name.
    /// </summary>
    public struct Scenes
    {
        #region Stage 0 Open
        /// <summary>
        /// Each value must equal the scene's name exactly. The field name is only a handle, and its
        /// case can differ from the value.
        /// </summary>
        public const string Introduce = "Introduce";
        public const string Start = "Start";
        /// <summary>
        /// The seasonal start scenes share the Start prefix followed by a lowercase season suffix.
        /// </summary>
        public const string Start_summer = "Start_summer";
        public const string Start_autumn = "Start_autumn";
        public const string Start_winter = "Start_winter";
        #endregion

        #region Stage 1 Base
        public const string Game = "Game";
        public const string Company = "Company";
        /// <summary>
        /// Field and value differ in case: Bearcave holds BearCave, so use the field rather than
        /// retyping the string.
        /// </summary>
        public const string Bearcave = "BearCave";
        #endregion

        #region Stage 2 NewCanDo
        public const string Main = "Main";
        public const string Testrandom = "TestRandom";
        public const string Randomdungeon = "RandomDungeon";
        public const string Voxeldungeon = "VoxelDungeon";
        public const string Trialdungeon = "TrialDungeon";
        /// <summary>
        /// Randomdungeon_bosstest holds RandomDungeon_BossTest, with different casing from its
        /// field.
        /// </summary>
        public const string Randomdungeon_bosstest = "RandomDungeon_BossTest";
        /// <summary>
        /// These values are lowercase or mixed even though the fields are capitalised. For example,
        /// Haircut holds hairCut and Food holds food.
        /// </summary>
        public const string Haircut = "hairCut";
        public const string Food = "food";
        public const string Clinic = "clinic";
        public const string Chamber = "chamber";
        public const string Science = "science";
        public const string Adventure = "adventure";
        public const string Gale = "Gale";
        public const string Martha = "Martha";
        public const string Antoine = "Antoine";


        #endregion

        #region 第三关
        public const string Issac = "Issac";
        public const string Rusty = "Rusty";
        public const string Vivian = "Vivian";
        public const string Lucien = "Lucien";
        public const string Cora = "Cora";
        /// <summary>
        /// Field holds field and Custom holds custom, both lowercase.
        /// </summary>
        public const string Field = "field";

        public const string Sonia = "Sonia";
        public const string Tody = "Tody";
        public const string Playerhome = "PlayerHome";
        public const string Custom = "custom";

        #endregion 
      
        #region 第四关
        /// <summary>
        /// Guildhall and School hold lowercase values, while Drxu holds DrXu.
        /// </summary>
        public const string Guildhall = "guildhall";
        public const string Drxu = "DrXu";
        public const string School = "school";
        #endregion

        #region 第五关
        public const string Mars = "Mars";
        public const string Apartment = "Apartment";
        /// <summary>
        /// Villa_front holds Villa_Front.
        /// </summary>
        public const string Villa_front = "Villa_Front";
        public const string Temple = "Temple";
        #endregion 

        #region 第六关
        public const string Meilin = "Meilin";
        public const string Mei = "Mei";
        public const string Higgins= "Higgins";
        public const string Oaks="Oaks";
        public const string Paul="Paul";
        public const string Aidi= "Aidi";

        public const string Abert = "Abert";
        public const string Dawa = "Dawa";
        public const string Sam = "Sam";
        #endregion 

        #region 第九关
        /// <summary>
        /// Voxeldungeon2 holds VoxelDungeon2, a separate scene from Voxeldungeon.
        /// </summary>
        public const string Voxeldungeon2 = "VoxelDungeon2";
        public const string Protoform = "Protoform";
        public const string Dynamicroom = "DynamicRoom";
        #endregion


    }

}
