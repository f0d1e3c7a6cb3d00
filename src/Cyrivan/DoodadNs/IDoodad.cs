/*
 * Contracts for interacting with scene objects. Operators expose a position, and operations can be
 * started and stopped per operator. Separate contracts cover teeter, positioned-animation and
 * sleep participants.
 */
using UnityEngine;

namespace Cyrivan.DoodadNs
{
    public interface IOperator
    {
        Vector3 Position { get; }
    }

    public interface IOperation
    {
        bool Operable();
        bool ContainsOperater(IOperator oper);
        bool StartOperate(IOperator oper);
        bool StopOperate(IOperator oper);
    }

    // Operate only one
    public interface IOperationMuti : IOperation
    {
        /// <summary>
        /// CanOperate lets a caller test one specific operator before calling StartOperate.
        /// </summary>
        bool CanOperate(IOperator oper);
    }

    public interface ITeeterer
    {
        void Begin();

        void UpdatePosRot(Vector3 pos, Quaternion rot);

        void End(Vector3 pos, Quaternion rot);
    }

	public interface IPosAnimationer
	{
		bool Begin(string animation, Transform posRot);

		void End(Transform posRot);
	}

    public interface ISleeper
    {
        bool SleepDown(Bed bed);
        void SleepUp(Bed bed);
        bool IsSleeping();
    }
}
