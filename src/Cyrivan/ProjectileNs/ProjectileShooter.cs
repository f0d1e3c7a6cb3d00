using UnityEngine;

namespace Cyrivan.ProjectileNs
{
    /// <summary>
    /// Where an actor's shots leave from (its muzzle, else the actor) and the way they go when
    /// aimed at nothing (the muzzle's forward).
    /// </summary>
    public class ProjectileShooter : MonoBehaviour, IShooter
    {
        [SerializeField]
        private Transform muzzle;

        Transform From
        {
            get { return muzzle != null ? muzzle : transform; }
        }

        public Vector3 GetPos()
        {
            return From.position;
        }

        public Vector3 GetDefaultDir()
        {
            return From.forward;
        }
    }
}
