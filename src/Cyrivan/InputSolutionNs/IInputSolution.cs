/*
 * Input scheme lifecycle: init, update, enter, exit, terminate and reset.
 */
namespace Cyrivan.InputSolutionNs
{
    public interface IInputSolution
    {
        void Init();
        void Update();

        void Enter();
        void Exit();

        void Terminate();
        void Reset();
    }
}
