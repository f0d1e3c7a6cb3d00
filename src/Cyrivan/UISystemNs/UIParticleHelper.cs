using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// Lets a particle system play on a screen: its renderer draws just over the screen's canvas.
    /// </summary>
    public class UIParticleHelper : MonoBehaviour
    {
        void Start()
        {
            Canvas canvas = GetComponentInParent<Canvas>();
            Renderer renderer = GetComponent<Renderer>();
            if (canvas != null && renderer != null)
            {
                renderer.sortingOrder = canvas.sortingOrder + 1;
            }
        }
    }
}
