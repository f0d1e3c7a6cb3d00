using UnityEngine;

namespace TorroLin
{
    /// <summary>
    /// The sky's wind: a direction and a strength that drifts slowly, for grass, trees and snow to
    /// lean by.
    /// </summary>
    public class WindSimulator : MonoBehaviour
    {
        public Vector3 direction = Vector3.forward;
        [Range(0, 1)]
        public float strength = 0.3f;
        public float changeSpeed = 0.05f;

        private float seed;

        void Awake()
        {
            seed = Random.value * 100;
        }

        void Update()
        {
            strength = Mathf.PerlinNoise(seed, Time.time * changeSpeed);
        }

        public Vector3 Wind
        {
            get { return direction.normalized * strength; }
        }
    }
}
