using UnityEngine;

namespace TorroLin
{
    /// <summary>
    /// The sky's wind: a direction and a strength, for grass, trees and snow to lean by.
    /// </summary>
    public class WindSimulator : MonoBehaviour
    {
        public Vector3 direction = Vector3.forward;
        [Range(0, 1)]
        public float strength = 0.3f;
    }
}
