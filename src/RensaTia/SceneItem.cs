using UnityEngine;

namespace RensaTia
{
    public class SceneItem : MonoBehaviour
    {
    }
}
