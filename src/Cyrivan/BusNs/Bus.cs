/*
 * Manages a bus's fixed array of seats, assigned in the inspector. GetOn and GetOff keep the seat
 * and the passenger linked in both directions. They also tell the optional CarAIControl, found
 * among the children in Start, when someone boards or leaves. On leaving, the passenger is placed
 * beside the seat's parent.
 */
using UnityEngine;

namespace Cyrivan.BusNs
{
    public class Bus : MonoBehaviour
    {
        [SerializeField]
        Seat[] seats;

        private CarAIControl m_CarAiControl;

	    // Use this for initialization
	    void Start () {
            m_CarAiControl = GetComponentInChildren<CarAIControl>();
        }

        /// <summary>
        /// Returns the index of the first empty seat, or -1 when all seats are taken. The result is
        /// meant to be passed to GetOn.
        /// </summary>
        public int GetVacantSeatIndex()
        {
            for (int i = 0; i < seats.Length; i ++)
            {
                if (seats[i].IsEmpty())
                {
                    return i;
                }
            }
            return -1;
        }

        public int GetRestSetCount()
        {
            int restSeetCount = 0;

            for (int i = 0; i < seats.Length; i++)
            {
                if (seats[i].IsEmpty())
                    restSeetCount++;
            }
            return restSeetCount;
        }

        public bool GetOn(IPassenger psgr, int seatIndex)
        {

            // Out-of-range indexes, including the -1 from a full bus, and occupied seats are
            // refused without changing anything.
            if (seatIndex < 0 || seatIndex >= seats.Length)
            {
                return false;
            }
            

            if (!seats[seatIndex].IsEmpty())
            {
                return false;
            }
            seats[seatIndex].SetPassenger(psgr);
            psgr.SetBus(this);

            if (m_CarAiControl != null)
            {
                m_CarAiControl.GetOnBus();
            }

            return true;
        }

        public bool GetOff(IPassenger psgr)
        {
            foreach (Seat s in seats)
            {
                if (s.IsSamePassenger(psgr))
                {
                    s.SetPassenger(null);
                    psgr.SetBus(null);

                    // The offset (5cos θ, 0, -5sin θ) is five units along the parent's local right
                    // axis for yaw θ. At 0° it is (5,0,0), and at 90° it is (0,0,-5).
                    float angle = s.gameObject.transform.parent.eulerAngles.y;
                    float c = Mathf.Cos(Mathf.Deg2Rad * angle);
                    float z = Mathf.Sin(Mathf.Deg2Rad * angle);

                    psgr.Sync(s.gameObject.transform.position + new Vector3(5 * c, 0.0f, -5 * z),
                        s.gameObject.transform.rotation);

                    if (m_CarAiControl != null)
                    {
                        m_CarAiControl.GetOffBus();
                    }

                    return true;
                }
            }
            
            // False when the passenger holds no seat on this bus.
            return false;
        }
    }
}
