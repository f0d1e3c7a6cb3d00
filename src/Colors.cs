/// <summary>
/// Bit flags that combine with bitwise OR; for example, Red | Blue equals 5, and None is zero.
/// </summary>
[System.Flags] 
internal enum Colors
{
    None = 0x0,
    Red = 0x1,
    Green = 0x2,
    Blue = 0x4
}
