using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// The jet pack on the player's back. Fire is called every frame the jet button is held: the
    /// first one starts a flight if the wearer is ready, and each frame of the flight the wearer
    /// is moved up and along Direction. The first frame without Fire ends the flight.
    /// </summary>
    public class JetPack : MonoBehaviour
    {
        public interface IWearer
        {
            void BeginChange();
            bool Prepared();
            void ChangePos(Vector3 deltaPos);
            void EndChange();
        }

        [SerializeField]
        float speed = 4f;
        [SerializeField]
        float upSpeed = 3f;

        IWearer wearer;
        bool fired;

        public Vector3 Direction { get; set; }

        public bool IsFire { get; private set; }

        public void SetWearer(IWearer wearer)
        {
            this.wearer = wearer;
        }

        public void Fire()
        {
            if (wearer == null)
            {
                return;
            }

            if (!IsFire)
            {
                if (!wearer.Prepared())
                {
                    return;
                }

                IsFire = true;
                wearer.BeginChange();
            }

            fired = true;
        }

        void Update()
        {
            if (!IsFire)
            {
                return;
            }

            if (!fired)
            {
                Stop();
                return;
            }

            fired = false;
            wearer.ChangePos((Direction * speed + Vector3.up * upSpeed) * Time.deltaTime);
        }

        void OnDestroy()
        {
            Stop();
        }

        void Stop()
        {
            if (IsFire)
            {
                IsFire = false;
                wearer.EndChange();
            }
        }
    }
}
