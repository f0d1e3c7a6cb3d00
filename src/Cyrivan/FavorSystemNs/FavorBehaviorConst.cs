/*
 * Integer codes for favor behaviors: a gift is 0, dialogue 1.
 */
namespace Cyrivan.FavorSystemNs
{
    public class FavorBehaviorConst
    {
        public const int GIFT = 0;

        public const int DIALOGUE = 1;
    }
}
