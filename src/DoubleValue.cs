/// <summary>
/// A pair of values, such as an id and its weight.
/// </summary>
public class DoubleValue<T1, T2>
{
    public T1 value1;
    public T2 value2;

    public DoubleValue(T1 value1, T2 value2)
    {
        this.value1 = value1;
        this.value2 = value2;
    }
}
