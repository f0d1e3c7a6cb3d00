/*
 * Holds draw tasks in a dictionary keyed by a running handle. Init must run before AddTask, which
 * returns the handle that RemoveTask takes. Update submits each task with Graphics.DrawMesh, which
 * draws for one frame only, so it must be called every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.TreasureRevealerNs
{
    /// <summary>
    /// Draws the revealer's wave meshes each frame, one task per mesh, transform and material.
    /// </summary>
    public class FinalPassDrawer
    {
        class Task
        {
            public Mesh mesh;
            public Transform transform;
            public Material material;
        }

        private Dictionary<int, Task> mTasks;
        private int mNextHash;

        public void Init()
        {
            mTasks = new Dictionary<int, Task>();
        }

        public int AddTask(Mesh mesh, Transform transform, Material material)
        {
            // Handles start at 1 and only grow, so a removed handle is never reused.
            int hash = ++mNextHash;
            mTasks.Add(hash, new Task { mesh = mesh, transform = transform, material = material });
            return hash;
        }

        public void RemoveTask(int hash)
        {
            mTasks.Remove(hash);
        }

        /// <summary>
        /// Drops the tasks whose transform is gone.
        /// </summary>
        public void DetectCleanup()
        {
            // Keys are gathered first because removing from a dictionary while enumerating it
            // throws.
            List<int> dead = new List<int>();
            foreach (KeyValuePair<int, Task> pair in mTasks)
            {
                if (pair.Value.transform == null)
                {
                    dead.Add(pair.Key);
                }
            }
            foreach (int hash in dead)
            {
                mTasks.Remove(hash);
            }
        }

        public void Update()
        {
            foreach (Task task in mTasks.Values)
            {
                // Tasks with a destroyed mesh or transform are skipped until DetectCleanup drops
                // them.
                if (task.mesh != null && task.transform != null)
                {
                    Graphics.DrawMesh(task.mesh, task.transform.localToWorldMatrix, task.material, 0);
                }
            }
        }
    }
}
