namespace Cyrivan.IntendNs
{
    /// <summary>
    /// Makes the intend of an item's "intend" column: the column holds a FilterType; an unknown
    /// value is taken as NoTarget (a plain attack).
    /// </summary>
    public class IntendFactory : Singleton<IntendFactory>
    {
        public Intend Create(int intendType)
        {
            if (intendType < 0 || intendType >= (int)FilterType.Max)
            {
                intendType = (int)FilterType.NoTarget;
            }

            return new Intend((FilterType)intendType);
        }
    }
}
