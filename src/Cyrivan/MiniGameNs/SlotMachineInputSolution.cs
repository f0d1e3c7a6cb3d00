/*
 * Input handling while the slot machine runs: each frame, releasing the global Escape action exits
 * through SlotMachineCenter, and Init and Terminate do nothing.
 */
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;
namespace Cyrivan.MiniGameNs
{
    public class SlotMachineInputSolution : InputSolution
    {
        public SlotMachineInputSolution()
            : base()
        {

        }

        protected override void Init()
        {
        }

        protected override void Update()
        {
            if (Module<PlayerActionModule>.Self.FixedActionSet.globalEsc.WasReleased)
            {
                SlotMachineCenter.Self.Exit();
            }
        }

        protected override void Terminate()
        {
        }
    }
}
