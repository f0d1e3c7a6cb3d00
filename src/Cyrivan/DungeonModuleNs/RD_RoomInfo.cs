/*
 * Describes one dungeon room: a bounds box, a respawn point, and player-presence flags driven by
 * its trigger collider. Start turns the authored bounds into rotated bounds and registers the room
 * with RandomDungeonController, and OnDestroy removes it again. Enter and exit callbacks let other
 * code react when the player's actor crosses the trigger.
 */
using UnityEngine;
using System;
using Cyrivan;
using Cyrivan.ModuleNs;

namespace Cyrivan.DungeonModuleNs
{
    public class RD_RoomInfo : MonoBehaviour
    {
        public Transform rebirthPoint;
        [HeaderAttribute("勾选后可以重生到当前房间")]
        public bool selfRebirth = false;
        public Bounds bounds = new Bounds();
        bool mIsPlayerCourse = false;
        public bool IsPlayerCourse { get { return mIsPlayerCourse; } }
        bool mIsPlayerContained = false;
        public bool IsPlayerContained { get { return mIsPlayerContained; } }

        Bounds mBackupBounds;

        public Action<RD_RoomInfo> onPlayerEnterCB;
        public Action<RD_RoomInfo> onPlayerExitCB;

        void OnEnable()
        {
            // The authored bounds are captured on enable, so Start rotates the original box.
            mBackupBounds = bounds;
        }

        void Start()
        {
            bounds = mBackupBounds;
            {
                // Rotating min and max can leave a min component above its max. Example: 90° about
                // Y maps min (-1,0,-2) to (-2,0,1) and max (1,1,2) to (2,1,-1), which gives a z
                // size of -2; the next block turns that into 2.
                Vector3 min = transform.rotation * bounds.min;
                Vector3 max = transform.rotation * bounds.max;
                bounds = new Bounds 
                {
                    min = min,
                    max = max
                };
            }
            {
                Vector3 newSize = bounds.size;
                newSize.x = Mathf.Abs(bounds.size.x);
                newSize.y = Mathf.Abs(bounds.size.y);
                newSize.z = Mathf.Abs(bounds.size.z);
                bounds.size = newSize;
            }
            RandomDungeonController.Instance.RegistRoomInfo(this);
        }
        void OnDestroy()
        {
            // Skipped when the controller no longer exists.
            if (RandomDungeonController.Instance != null)
            {
                RandomDungeonController.Instance.UnregistRoomInfo(this);
            }
        }
        void OnTriggerEnter(Collider other)
        {
            if (Module<Player>.Self.actor == null)
            {
                return;
            }
            if (other.gameObject != Module<Player>.Self.actor.gameObject)
            {
                return;
            }
            // IsPlayerCourse stays true once the player has entered; only IsPlayerContained is
            // cleared on exit, and both flags are set before the callback runs.
            mIsPlayerCourse = true;
            mIsPlayerContained = true;
            if (onPlayerEnterCB != null)
            {
                onPlayerEnterCB.Invoke(this);
            }
        }
        void OnTriggerExit(Collider other)
        {
            if (Module<Player>.Self.actor == null)
            {
                return;
            }
            if (other.gameObject != Module<Player>.Self.actor.gameObject)
            {
                return;
            }
            mIsPlayerContained = false;
            if (onPlayerExitCB != null)
            {
                onPlayerExitCB.Invoke(this);
            }
        }

        void OnDrawGizmos()
        {
            var color = Gizmos.color;
            var matrix = Gizmos.matrix;

            // Draws the bounds in a frame at the object's position and rotation, ignoring scale;
            // the previous gizmo color and matrix are restored afterwards.
            Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
            Gizmos.color = new Color(0, 1, 0, 0.4f);
            Gizmos.DrawCube(bounds.center, bounds.size);

            Gizmos.color = color;
            Gizmos.matrix = matrix;
        }
    }
}
