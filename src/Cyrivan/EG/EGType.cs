/*
 * Activity kinds in declaration order. Max is fifteen, the number of kinds before it.
 */
namespace Cyrivan.EG
{
    public enum EGType
    {
        Chat_WishingTree,
        Dancing,
        Swing,
        Eating_Restaurant,
        Dancing_Social,
        Buy_Bread,
        Buy_Clothes,
        Buy_Flowers,
        Catch_Crabs,
        Pickup_Shells,
        Painting_Pattern,
        Play_Darts,
        Play_SlotMachine,
        Teeterboard,
        LookStar,
        Max
    }
}
