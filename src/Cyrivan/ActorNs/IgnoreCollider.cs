using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// Colliders that actors with a tag pass through (a fence villagers walk through, say): while
    /// enabled, its colliders are kept under its tag; an actor that shows itself again ignores
    /// those of its tags.
    /// </summary>
    public class IgnoreCollider : MonoBehaviour
    {
        private static Dictionary<string, List<Collider>> s_Colliders = new Dictionary<string, List<Collider>>();

        [SerializeField]
        private string actorTag = string.Empty;

        private Collider[] colliders;

        private void OnEnable()
        {
            colliders = GetComponentsInChildren<Collider>();
            List<Collider> list;
            if (!s_Colliders.TryGetValue(actorTag, out list))
            {
                list = new List<Collider>();
                s_Colliders.Add(actorTag, list);
            }
            list.AddRange(colliders);
        }

        private void OnDisable()
        {
            List<Collider> list;
            if (colliders != null && s_Colliders.TryGetValue(actorTag, out list))
            {
                list.RemoveAll(c => Array.IndexOf(colliders, c) >= 0);
            }
        }

        /// <summary>
        /// Hands the colliders of each tag the condition takes to the action.
        /// </summary>
        public static void Traversal(Predicate<string> condition, Action<List<Collider>> action)
        {
            foreach (KeyValuePair<string, List<Collider>> pair in s_Colliders)
            {
                if (condition(pair.Key))
                {
                    action(pair.Value);
                }
            }
        }
    }
}
