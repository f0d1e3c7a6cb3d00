namespace Cyrivan.FarmNs
{
    /// <summary>
    /// The row of a machine that cooks or dries what is put into it.
    /// </summary>
    public class CookMachineData : BaseMachineData
    {
    }
}
