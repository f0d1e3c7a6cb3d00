using System;
using System.Collections.Generic;
using Cyrivan.ModuleNs;
using Cyrivan.NminiGamesNs;
using UnityEngine;

namespace Cyrivan.MiniGameNs
{
    /// <summary>
    /// The slot machine the player sits at: Enter runs the machine's SlotMachineCtr as the
    /// mini-game, the screen and input go through here to it, Exit leaves it (OnExit).
    /// </summary>
    public class SlotMachineCenter : Module<SlotMachineCenter>
    {
        miniSlotMachineGame game;

        public event Action OnExit;

        public int ProbeType
        {
            get { return game == null ? -1 : game.ProbeType; }
        }

        public int switchFlag
        {
            get { return game == null ? 0 : game.switchFlag; }
        }

        public void Enter(GameObject machine)
        {
            game = new miniSlotMachineGame(machine.GetComponentInChildren<SlotMachineCtr>());
            Module<MiniGameMgr>.Self.Enter(game);
        }

        public void Exit()
        {
            if (game == null)
            {
                return;
            }
            Module<MiniGameMgr>.Self.Exit();
            game = null;
            if (OnExit != null)
            {
                OnExit();
            }
        }

        public bool ButtonClick(string identity)
        {
            return game != null && game.ButtonClick(identity);
        }

        public void Again(int index)
        {
            if (game != null)
            {
                game.Again(index);
            }
        }

        public List<Transform> GetButtonTransforms()
        {
            return game.GetButtonTransforms();
        }
    }
}
