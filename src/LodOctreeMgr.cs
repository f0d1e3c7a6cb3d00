using UnityEngine;

/// <summary>
/// The voxel terrain's level-of-detail octree around the camera. Chunks are not streamed here, so
/// its first refresh is done at the end of its first frame; spawners wait for that.
/// </summary>
public class LodOctreeMgr : MonoBehaviour
{
    public static LodOctreeMgr self;

    public bool IsFirstRefreshed { get; private set; }

    void Awake()
    {
        self = this;
    }

    void LateUpdate()
    {
        IsFirstRefreshed = true;
    }

    void OnDestroy()
    {
        if (self == this)
        {
            self = null;
        }
    }
}
