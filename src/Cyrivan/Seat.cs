using Cyrivan.BusNs;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// A place to sit (a bus seat); the passenger sitting on it follows it every frame.
    /// </summary>
    public class Seat : MonoBehaviour
    {
        private IPassenger passenger;

        public bool IsEmpty()
        {
            return passenger == null;
        }

        public bool IsSamePassenger(IPassenger psgr)
        {
            return passenger != null && passenger == psgr;
        }

        /// <summary>
        /// Null empties the seat; the one leaving stands up, the one arriving sits down.
        /// </summary>
        public void SetPassenger(IPassenger psgr)
        {
            if (passenger != null)
            {
                passenger.StandUp();
            }
            passenger = psgr;
            if (passenger != null)
            {
                passenger.SitDown();
                passenger.Sync(transform.position, transform.rotation);
            }
        }

        void LateUpdate()
        {
            if (passenger != null)
            {
                passenger.Sync(transform.position, transform.rotation);
            }
        }
    }
}
