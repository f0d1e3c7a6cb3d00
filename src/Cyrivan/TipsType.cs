/*
 * Kinds of tip display: simple, number, system, favor or image.
 */
namespace Cyrivan
{
    public enum TipsType
    {
        Simple,
        Number,
        System,
        Favor,
        Image,
    }


}
