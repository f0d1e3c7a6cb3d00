/// <summary>
/// Contract with a single hook, OnRecycle, that takes no arguments and returns nothing.
/// </summary>
public interface IRecyclable
{
    void OnRecycle();
}
