using UnityEngine;

namespace Cyrivan.BusNs
{
    /// <summary>
    /// The bus's driver (the game's fork of Standard Assets' CarAIControl): it counts who gets on
    /// and off, so it knows whether anyone rides.
    /// </summary>
    public class CarAIControl : MonoBehaviour
    {
        private int passengers;

        public void GetOnBus()
        {
            passengers++;
        }

        public void GetOffBus()
        {
            if (passengers > 0)
                passengers--;
        }
    }
}
