namespace Cyrivan.FarmNs
{
    /// <summary>
    /// A machine's Farm_Machine row plus what changes while it runs and is saved with it.
    /// </summary>
    public class BaseMachineData : FarmMachineData
    {
        public int machineId;

        public bool working;

        /// <summary>
        /// Fuel time left, in game minutes.
        /// </summary>
        public float surplusTime;
    }
}
