namespace CutScene
{
    /// <summary>
    /// 角色类型
    /// </summary>
    public enum ActorType
    {
        //玩家自己
        Player = 0,
        //配偶
        Spouse = 1,
        //其他
        Other = 2,
    }

}
