/*
 * Drive layouts and speed units for vehicles, plus the contract a passenger implements. A
 * passenger can sit, stand, follow the bus position and rotation, and be bound to a bus.
 */
using Cyrivan.ClashNs;
using UnityEngine;
using Cyrivan.EffectNs;
using Cyrivan.WheelColliderNs;
using Cyrivan.ActorAction;
using Cyrivan.AiNs;
using Cyrivan.AudioNs;
using Cyrivan.PSensorNs;
using Cyrivan.MapDoodadNs;


namespace Cyrivan.BusNs
{
    enum CarDriveType
    {
        FrontWheelDrive,//前轮驱动
        RearWheelDrive,  //后轮驱动
        FourWheelDrive   //4轮驱动
    }
    enum SpeedType
    {
        MPH,
        KPH
    }

    public interface IPassenger
    {
        void SitDown();

        void StandUp();

        void Sync(Vector3 pos, Quaternion rot);

        void SetBus(Bus bus);
    }
}
