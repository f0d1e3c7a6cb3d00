using UnityEngine;

namespace Cyrivan.ScenarioInfo
{
    /// <summary>
    /// A named area marker of a scene (a date place, a spawn box).
    /// </summary>
    public abstract class PMArea : MonoBehaviour
    {
        public string sceneName;

        public abstract float GetRadius();

        public virtual void OnDestroy()
        {
        }
    }
}
