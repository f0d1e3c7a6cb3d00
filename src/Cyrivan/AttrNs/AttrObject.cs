namespace Cyrivan.AttrNs
{
    /// <summary>
    /// An actor's attributes: the constant row of its level (raw) and that row with every
    /// modifier applied (Data).
    /// </summary>
    public class Attr : ModifiableObject<AttrData>
    {
    }
}
