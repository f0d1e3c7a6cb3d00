/*
 * Unity layer index constants shared across the game, a second table of the same indices, and a
 * few small enums and an interface. Layer values are indices from 0 to 31, so code must shift 1 by
 * an index to build a mask. Obstruct is the only member already in mask form.
 */
using UnityEngine;

namespace Cyrivan
{
    public struct Layers
    {
        /// <summary>
        /// Indices 0, 1, 2, 4 and 5 carry Unity's built-in layer names; 3, 6, 7 and 31 are
        /// placeholders named only by their number.
        /// </summary>
        public const int Default           = 0;
        public const int TransparentFX     = 1;
        public const int IgnoreRaycast     = 2;
        public const int Layer3            = 3;
        public const int Water             = 4;
        public const int UI                = 5;

        public const int Layer6            = 6;
        public const int Layer7            = 7;
        public const int Ground            = 8;
        public const int Obstacles         = 9;
        public const int DX_Grass          = 10;
        public const int Environment        = 11;
        public const int UICam             = 12;
        public const int Actor             = 13;
        public const int Building          = 14;
        public const int Vehicle           = 15;
        public const int Voxel             = 16;
        public const int SceneCamera       = 17;
	    public const int Probe             = 18;
        public const int Detector			= 19;
        public const int CutScene			= 20;
        public const int  Audio				= 21;
        public const int AIObstacles		= 22;
        public const int GearSystem			= 23;
        public const int Farmland					= 24;
        public const int FloatObject				= 25;
		public const int Terrain					= 26;
		public const int Outline = 27;//外描边
		public const int CullOutLine = 28; //外描边 剔除层
		public const int DropItem = 29;//拾取层
		public const int Chips = 30;//碎片
        public const int Layer31            = 31;
		/// <summary>
		/// This is a mask, not an index: bits 14, 8 and 0 give 16384 + 256 + 1 = 16641, which
		/// selects Building, Ground and Default in one query. Changing any of those three constants
		/// changes this mask at compile time.
		/// </summary>
		public const int Obstruct = (1 << Building) | (1 << Ground) | (1 << Default);
    }

    // All Layers Name
    // Layer8    	地形精细碰撞层，人物与ToolBar的精细碰撞(人物身体)
    // Layer9    	接触性敌对，区别是远程攻击的; 还包括动物肉块、物品、鱼(对环境的碰撞)
    // Layer18   	探测

    // 16 Layer Name                  Comment
    // 0 - Dafault                  
    // 1 - TransparentFX            
    // 2 - IgnoreRaycast            
    // 3 - Layer3                   
    // 4 - Water                    
    // 5 - UI                       
    // 6 - Layer6                   
    // 7 - Layer7                   
    // 8 - Ground					射线，地面
    // 9 - Obstacles				碰撞，地面，墙，建筑 走路碰撞和段速碰撞
    // 10 - DX_Grass                
    // 11 - Environment
    // 12 - UICam
    // 13 - Actor					射线，动物人体，障碍物拾取
    // 14 - Building
    // 15 - Vehicle
    // 16 - Voxel					碰撞地形，建筑碎片
    // 17 - SceneCamera             会导致输入的NGUI失效 所以不要随便用射线
    // 18 - Probe
    // 19 - Detector                探测
    // 20 - CutScene                过场动画
    // 21 - Audio
    // 22 - AIObstacles				Ai实例，人体与人体之间的碰撞
    // 23 - GearSystem
    // 24 - Farmland
    // 25 - FloatObject
    // 26 - Terrain
    // 27 - Outline
    // 28 - CullOutLine
    // 29 - Pickup
    // 30 - RoadChip				拓路块碰撞
    // 31 - Layer31

    public struct LayersComment
    {
        /// <summary>
        /// Holds the same indices as Layers for every entry except 30, which is named Layer30 here
        /// instead of Chips; this table has no Obstruct mask.
        /// </summary>
        public const int Default = 0;
        public const int TransparentFX = 1;
        public const int IgnoreRaycast = 2;
        public const int Layer3 = 3;
        public const int Water = 4;
        public const int UI = 5;
        public const int Layer6 = 6;
        public const int Layer7 = 7;
        public const int Ground = 8;
        public const int Obstacles = 9;
        public const int DX_Grass = 10;
        public const int Environment = 11;
        public const int UICam = 12;
        public const int Actor = 13;
        public const int Building = 14;
        public const int Vehicle = 15;
        public const int Voxel = 16;
        public const int SceneCamera = 17;
        public const int Probe = 18;
        public const int Detector = 19;
        public const int CutScene = 20;
        public const int Audio = 21;
        public const int AIObstacles = 22;
        public const int GearSystem = 23;
        public const int Farmland = 24;
        public const int FloatObject = 25;
        public const int Terrain = 26;
        public const int Outline = 27;
        public const int CullOutLine = 28;
        public const int DropItem = 29;
        public const int Layer30 = 30;
        public const int Layer31 = 31;
    }
}

/// <summary>
/// Global-namespace enum with explicit values, so casting Day to int gives 101026 rather than zero;
/// Max is the next value.
/// </summary>
public enum QuantifierType
{
    Day = 101026,
    Max = 101027,
}

namespace Cyrivan
{
    /// <summary>
    /// Max equals the count of parts, four, so the range 0 to Max-1 covers every part.
    /// </summary>
    public enum AppearPartEnum: int
    {
        Head = 0,
        Hair = 1,
        Body = 2,
        Foot = 3,
        Max = 4,
    }

    /// <summary>
    /// Contract that exposes one Transform, returned through a method rather than a property.
    /// </summary>
    public interface CargoInterface
    {
        Transform CargoPoint();
    }
}
