/*
 * Generic contract that applies a change, given both the modified data and the raw data of the
 * same type T.
 */
namespace Cyrivan
{
    public interface IModifier<T>
    {
        void Apply(T modifiedData, T rawData);
    }
}
