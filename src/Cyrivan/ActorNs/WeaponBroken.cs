using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// The effect of a held weapon breaking: a copy of the weapon is left where the hand held it,
    /// falls and shrinks away, then is destroyed.
    /// </summary>
    public class WeaponBroken : MonoBehaviour
    {
        public GameObject weapon;

        [SerializeField]
        private float lifeTime = 1f;

        [SerializeField]
        private float fallSpeed = 2f;

        private float time = -1f;

        /// <summary>
        /// Leaves the hand, keeping its place in the world, so the copy no longer follows the actor.
        /// </summary>
        public void Generate()
        {
            transform.SetParent(null, true);
        }

        public void StartBroken()
        {
            time = 0f;
        }

        private void Update()
        {
            if (time < 0f)
            {
                return;
            }
            time += Time.deltaTime;
            transform.position += Vector3.down * fallSpeed * Time.deltaTime;
            if (weapon != null)
            {
                weapon.transform.localScale = Vector3.one * Mathf.Clamp01(1f - time / lifeTime);
            }
            if (time >= lifeTime)
            {
                Destroy(gameObject);
            }
        }
    }
}
