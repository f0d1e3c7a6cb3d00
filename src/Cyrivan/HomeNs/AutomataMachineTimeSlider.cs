using System;
using Cyrivan.ModuleNs;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// The progress bar over an automata machine: how far its first recipe is. It tells when the
    /// machine goes between idle, working and done.
    /// </summary>
    public class AutomataMachineTimeSlider : MonoBehaviour
    {
        enum State
        {
            Idle,
            Working,
            Finished,
        }

        [SerializeField] Image bar;

        public event Action OnStateChange;

        int machineId;
        State state;

        public void SetMachineID(int id)
        {
            machineId = id;
        }

        void Update()
        {
            AutomataMachineData machine = Module<AutomataMgr>.Self.GetMachine(machineId);
            if (machine == null)
                return;
            if (bar != null)
                bar.fillAmount = machine.GetProgress();
            State now = Module<AutomataMgr>.Self.IsFinsh(machine) ? State.Finished : (machine.IsWorking ? State.Working : State.Idle);
            if (now != state)
            {
                state = now;
                if (OnStateChange != null)
                    OnStateChange();
            }
        }
    }
}
