/*
 * Integer version constants; CurVersion holds the same value as Version_001.
 */
using UnityEngine;

public class DynamicConstants  {
    public const int Version_000 = 20171206; // 版本零
    public const int Version_001 = 20171207; // 版本壱（增加宝箱奖励刷新）
    public const int CurVersion = 20171207;
}
