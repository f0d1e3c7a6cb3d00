namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// One input mode (playing, a menu, a mini-game): what the buttons do while it is on top of
    /// the input module's stack. Subclasses override the steps they need.
    /// </summary>
    public abstract class InputSolution : IInputSolution
    {
        protected virtual void Init()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void Enter()
        {
        }

        protected virtual void Exit()
        {
        }

        protected virtual void Terminate()
        {
        }

        protected virtual void Reset()
        {
        }

        void IInputSolution.Init()
        {
            Init();
        }

        void IInputSolution.Update()
        {
            Update();
        }

        void IInputSolution.Enter()
        {
            Enter();
        }

        void IInputSolution.Exit()
        {
            Exit();
        }

        void IInputSolution.Terminate()
        {
            Terminate();
        }

        void IInputSolution.Reset()
        {
            Reset();
        }
    }
}
