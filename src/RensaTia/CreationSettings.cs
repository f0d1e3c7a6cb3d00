using UnityEngine;

namespace RensaTia
{
    /// <summary>
    /// The creation settings that the scene item root prefab carries for SceneItemManager.
    /// </summary>
    public class CreationSettings : MonoBehaviour
    {
    }
}
