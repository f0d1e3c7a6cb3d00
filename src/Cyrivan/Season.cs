/*
 * The four seasons in order, from Spring at zero to Winter at three.
 */
namespace Cyrivan
{
    public enum Season
    {
        Spring,
        Summer,
        Autumn,
        Winter
    }
}
