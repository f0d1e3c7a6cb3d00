/*
 * Re-renders the attached reflection probe at most once per game hour, and only when the main
 * camera is within freshDistance of it. Refreshes are started by the hour-change event or by any
 * collider entering the box trigger, which is sized to the probe.
 */
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.MessageSystem;

namespace Cyrivan
{
    /// <summary>
    /// 反射探头控制
    /// </summary>
    [RequireComponent(typeof(ReflectionProbe))]
    [RequireComponent(typeof(BoxCollider))]
    public class ReflectionProbeCtr : MonoBehaviour
    {
        ReflectionProbe probe;
        BoxCollider box;

        float lastTime = 0;
        /// <summary>
        /// Compared with the straight-line distance between the camera and this object; beyond it
        /// no refresh happens.
        /// </summary>
        float freshDistance = 400; //摄像机距离探头距离小于

        void Awake()
        {
            probe = GetComponent<ReflectionProbe>();
            box = GetComponent<BoxCollider>();

            box.size = probe.size;
            box.isTrigger = true;

            // Removing before adding keeps the handler subscribed only once, even though Fresh
            // calls Awake again.
            Module<TimeManager>.Self.HourChangedEvent -= Fresh;
            Module<TimeManager>.Self.HourChangedEvent += Fresh;
        }

        void OnDestroy()
        {
            if (Module<TimeManager>.Self != null)
            {
                Module<TimeManager>.Self.HourChangedEvent -= Fresh;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            Fresh();
        }

        void OnTriggerExit(Collider other)
        {

        }

        [ExposeMethod]
        void Fresh()
        {
            if (Module<TimeManager>.Self == null)
                return;

            if (Camera.main == null)
                return;

            if (Vector3.Distance(Camera.main.transform.position, transform.position) > freshDistance)
            {
                return;
            }

            // lastTime starts at 0, so during hour 0 the first refresh returns here until the hour
            // changes.
            if (lastTime == Module<TimeManager>.Self.Hour)
            {
                return;
            }

            lastTime = Module<TimeManager>.Self.Hour;

            Debug.Log("自动刷新反射探头");
            // Running Awake again syncs the trigger box with the probe's current size and keeps
            // the hour subscription before rendering.
            Awake();
            if (probe != null)
            {
                probe.RenderProbe();
            }
        }
    }
}
