/// <summary>
/// Holds one shared constant, MoneyItemObject, whose value is -1.
/// </summary>
public class IDConst
{
    public const int MoneyItemObject = -1;
}
