/*
 * Supplies one MonoBehaviour host that is created on first access in play mode; outside play mode,
 * Instance returns whatever exists, possibly null.
 */
using UnityEngine;

public class CoroutineRunner : MonoBehaviour
{
    static CoroutineRunner instance = null;

    public static CoroutineRunner Instance
    {
        get
        {
            if (Application.isPlaying && null == instance)
            {
                instance = new GameObject("CoroutineRunner").AddComponent<CoroutineRunner>();
            }
            return instance;
        }
    }
}
