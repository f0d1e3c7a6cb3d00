/*
 * Controls two interaction points and a door model that lead to the next trial dungeon floor.
 * Start registers the entrance with the trial dungeon manager and disables both targets.
 * OpenTheEntrance enables and opens both targets and plays the door's "Open" animation;
 * CloseTheEntrance reverses this. LockInteract and UnLockInteract toggle both targets and their
 * canInteract flags without touching the animation.
 */
using UnityEngine;
using Cyrivan.ModuleNs;

namespace Cyrivan.DungeonModuleNs
{
    public class NextFloorEntrance : MonoBehaviour
    {
        public LevelSelectorPlayerTargetInteract levelSelect;
        public NextFloorPlayerTargetInteract nextFloor;

        public GameObject doorModel;

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            Module<TrialRandomDungeonManager>.Self.RegistNextEntrance(this);

            levelSelect.playerTarget.SetTargetEnable(false);
            nextFloor.playerTarget.SetTargetEnable(false);
        }

        void OnDestroy()
        {
            // Unregistering is skipped when the manager module is no longer available.
            if (Module<TrialRandomDungeonManager>.Self != null)
            {
                Module<TrialRandomDungeonManager>.Self.UnRegistNextEntrance(this);
            }
        }

        public void OpenTheEntrance()
        {
            levelSelect.playerTarget.SetTargetEnable(true);
            nextFloor.playerTarget.SetTargetEnable(true);

            levelSelect.Open();
            nextFloor.Open();

            Animation animation = doorModel.GetComponent<Animation>();
            animation.Play("Open");
        }

        public void CloseTheEntrance()
        {
            // The level-select target's enabled state serves as the open flag. Closing an entrance
            // that is already closed therefore plays no animation.
            if (levelSelect.playerTarget.GetTargetEnable())
            {
                levelSelect.playerTarget.SetTargetEnable(false);
                nextFloor.playerTarget.SetTargetEnable(false);
                nextFloor.IsOpen = false;

                Animation animation = doorModel.GetComponent<Animation>();
                animation.Play("Close");
            }
        }

        public void LockInteract()
        {
            levelSelect.LockInteract();
            nextFloor.playerTarget.SetTargetEnable(false);
            nextFloor.canInteract = false;
        }

        public void UnLockInteract()
        {
            levelSelect.UnLockInteract();
            nextFloor.playerTarget.SetTargetEnable(true);
            nextFloor.canInteract = true;
        }
    }
}
