/// <summary>
/// Plain generic tuples with two, three or four public fields, named value1 onward, each
/// default-initialized.
/// </summary>
public struct ValuePairs<T1, T2, T3>
{
    public T1 value1;
    public T2 value2;
    public T3 value3;
}

public struct ValuePairs<T1, T2, T3, T4>
{
    public T1 value1;
    public T2 value2;
    public T3 value3;
    public T4 value4;
}

public struct ValuePairs<T1, T2>
{
    public T1 value1;
    public T2 value2;
}
