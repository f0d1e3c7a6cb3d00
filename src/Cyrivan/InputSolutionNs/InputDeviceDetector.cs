using System;
using UnityEngine;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// Tells which device the player last used, so screens show its buttons: keyboard and mouse
    /// until a gamepad button is pressed or its stick pushed, and back at the next key or click.
    /// </summary>
    public class InputDeviceDetector : Singleton<InputDeviceDetector>, ISingleton, IUpdatabele
    {
        private InputDevice curDevice = InputDevice.MouseKeyboard;

        public event Action<InputDevice> OnDeviceChanged;

        public InputDevice CurDevice
        {
            get { return curDevice; }
        }

        void ISingleton.Init()
        {
            Singleton<UpdateMgr>.Instance.Register(this);
        }

        void IUpdatabele.Update()
        {
            if (Input.anyKey || Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                SetDevice(InputDevice.MouseKeyboard);
            }
            else if (InControl.InputManager.ActiveDevice.Action1.IsPressed || InControl.InputManager.ActiveDevice.Action2.IsPressed
                || InControl.InputManager.ActiveDevice.LeftStickX != 0f || InControl.InputManager.ActiveDevice.LeftStickY != 0f)
            {
                SetDevice(InputDevice.XboxJoystick);
            }
        }

        private void SetDevice(InputDevice device)
        {
            if (device == curDevice)
            {
                return;
            }

            curDevice = device;
            if (OnDeviceChanged != null)
            {
                OnDeviceChanged(device);
            }
        }
    }
}
