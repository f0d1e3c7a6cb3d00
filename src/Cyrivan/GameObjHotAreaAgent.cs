/*
 * Switches its GameObject on only while its distance to the hot position is below the serialized
 * distance. It registers with HotAreaModule in Start and unregisters on destroy; the module calls
 * back through IAgent, reading position and interval and reporting the distance.
 */
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.HotAreaNs;

namespace Cyrivan
{
    public class GameObjHotAreaAgent : MonoBehaviour, IAgent
    {
        [SerializeField, Range(0, 3000)] float distance = 10;
        [SerializeField, Range(0, 100)] float interval = 2;

        private void Start()
        {
            Module<HotAreaModule>.Self.Add(this);
        }

        private void OnDestroy()
        {
            if (Module<HotAreaModule>.Self != null)
            {
                Module<HotAreaModule>.Self.Remove(this);
            }
        }

        void SetActive(bool active)
        {
            if (gameObject.activeSelf != active)
            {
                gameObject.SetActive(active);
            }
        }

        void IAgent.Distance(float distance)
        {
            // A distance equal to the threshold counts as out of range, so the object is switched
            // off.
            SetActive(distance < this.distance);
        }

        Vector3 IAgent.GetPos()
        {
            return transform.position;
        }

        float IAgent.GetInterval()
        {
            return interval;
        }
    } 
}
