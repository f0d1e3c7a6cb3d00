/*
 * The three senses a sensor can use: sight, hearing and smell.
 */
namespace Cyrivan.AI
{
    public enum SensorType
    {
        Sight,
        Hear,
        Smell,
    }
}
