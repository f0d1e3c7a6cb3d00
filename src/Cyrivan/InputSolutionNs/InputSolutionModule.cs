using System.Collections.Generic;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// Keeps one input solution per SolutionType and a stack of them: each frame only the top one
    /// reads the input, unless something holds the input off (AddDisable).
    /// </summary>
    public class InputSolutionModule : UpdatableModule<InputSolutionModule>
    {
        private readonly Dictionary<SolutionType, IInputSolution> solutions = new Dictionary<SolutionType, IInputSolution>();
        private readonly List<SolutionType> stack = new List<SolutionType>();
        private readonly BoolLogicOr disable = new BoolLogicOr();

        /// <summary>
        /// The solution on top, or Empty when the stack is empty.
        /// </summary>
        public SolutionType Current
        {
            get { return stack.Count == 0 ? SolutionType.Empty : stack[stack.Count - 1]; }
        }

        public bool IsDisabled
        {
            get { return disable.Result; }
        }

        /// <summary>
        /// Registers the solution for a type; it is inited at once and stays until release.
        /// </summary>
        public void Set(SolutionType type, IInputSolution solution)
        {
            IInputSolution old;
            if (solutions.TryGetValue(type, out old))
            {
                old.Terminate();
            }

            solutions[type] = solution;
            solution.Init();
        }

        public void Push(SolutionType type)
        {
            if (!solutions.ContainsKey(type))
            {
                Debug.LogWarning("No input solution for " + type);
                return;
            }

            IInputSolution top = Top();
            if (top != null)
            {
                top.Exit();
            }

            stack.Add(type);
            solutions[type].Reset();
            solutions[type].Enter();
        }

        /// <summary>
        /// Leaves the top solution and goes back to the one below it.
        /// </summary>
        public void Pop()
        {
            if (stack.Count == 0)
            {
                return;
            }

            Top().Exit();
            stack.RemoveAt(stack.Count - 1);
            IInputSolution top = Top();
            if (top != null)
            {
                top.Enter();
            }
        }

        /// <summary>
        /// Pops until the given type is on top (it stays); pops nothing when it is not on the stack.
        /// </summary>
        public void PopTo(SolutionType type)
        {
            if (!stack.Contains(type))
            {
                return;
            }

            while (Current != type)
            {
                Pop();
            }
        }

        public void AddDisable(BoolLogic.IValue value)
        {
            disable.Add(value);
        }

        public void RemoverDisable(BoolLogic.IValue value)
        {
            disable.Remove(value);
        }

        protected override void OnLoad()
        {
            // Made first, the device detector is updated before the solutions, so a press counts
            // as its device's in its own frame.
            InputDeviceDetector detector = Singleton<InputDeviceDetector>.Instance;
            base.OnLoad();
        }

        protected override void Update()
        {
            IInputSolution top = Top();
            if (top != null && !disable.Result)
            {
                top.Update();
            }
        }

        protected override void OnRelease()
        {
            foreach (IInputSolution solution in solutions.Values)
            {
                solution.Terminate();
            }

            solutions.Clear();
            stack.Clear();
            base.OnRelease();
        }

        private IInputSolution Top()
        {
            return stack.Count == 0 ? null : solutions[stack[stack.Count - 1]];
        }
    }
}
