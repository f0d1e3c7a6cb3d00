namespace Cyrivan.FavorSystemNs
{
    /// <summary>
    /// A relationship held as its int (FavorRelationshipUtil.GetRelationShip) compared with a tier:
    /// -1 worse, 0 the same, 1 better.
    /// </summary>
    public static class FavorRelationshipEx
    {
        public static int CompareFavorRelation(this int relation, FavorRelationshipId other)
        {
            return FavorRelationshipUtil.CompareFavorRelation((FavorRelationshipId)relation, other);
        }
    }
}
