using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan;

/// <summary>
/// The voxel terrain of a voxel scene: a sparse store of voxels by integer coordinate, with the
/// seeded noise the generators share. It is the scene's terrain object; GetInstance is null
/// outside a voxel scene. No meshes are built from it here; each non-empty voxel keeps a unit box
/// collider on the voxel layer (16), as the chunks' colliders would, for the rays that dig it.
/// </summary>
public class VoxelTerrainManager : MonoBehaviour
{
    public static VoxelTerrainManager GetInstance { get; private set; }

    public static SimplexNoise NoiseRand { get; private set; }

    public static System.Random SystemRand { get; private set; }

    private readonly Dictionary<long, Voxel> voxels = new Dictionary<long, Voxel>();

    private readonly Dictionary<long, BoxCollider> colliders = new Dictionary<long, BoxCollider>();

    private GameObject colliderRoot;

    void Awake()
    {
        GetInstance = this;
        colliderRoot = new GameObject("Colliders");
        colliderRoot.layer = Layers.Voxel;
        colliderRoot.transform.SetParent(transform, false);
        if (NoiseRand == null)
        {
            GenRandomSeed();
        }
    }

    void OnDestroy()
    {
        if (GetInstance == this)
        {
            GetInstance = null;
        }
    }

    // 21 bits per axis, signed.
    static long Key(int x, int y, int z)
    {
        return ((long)(x & 0x1FFFFF) << 42) | ((long)(y & 0x1FFFFF) << 21) | (long)(z & 0x1FFFFF);
    }

    static int Axis(long key, int shift)
    {
        int v = (int)((key >> shift) & 0x1FFFFF);
        return (v & 0x100000) != 0 ? v - 0x200000 : v;
    }

    /// <summary>
    /// A volume of 0 empties the cell.
    /// </summary>
    public void WriteVoxel(int x, int y, int z, byte type, byte volume)
    {
        long key = Key(x, y, z);
        BoxCollider box;
        if (volume == 0)
        {
            voxels.Remove(key);
            if (colliders.TryGetValue(key, out box))
            {
                Destroy(box);
                colliders.Remove(key);
            }
        }
        else
        {
            voxels[key] = new Voxel(volume, type);
            if (!colliders.ContainsKey(key))
            {
                box = colliderRoot.AddComponent<BoxCollider>();
                box.center = colliderRoot.transform.InverseTransformPoint(VoxelTerrainUtils.Local2World(x, y, z));
                colliders[key] = box;
            }
        }
    }

    public Voxel ReadVoxel(int x, int y, int z)
    {
        Voxel voxel;
        voxels.TryGetValue(Key(x, y, z), out voxel);
        return voxel;
    }

    public void GenRandomSeed()
    {
        int seed = System.Environment.TickCount;
        NoiseRand = new SimplexNoise(seed);
        SystemRand = new System.Random(seed);
    }

    public void Clear()
    {
        voxels.Clear();
        foreach (BoxCollider box in colliders.Values)
        {
            Destroy(box);
        }
        colliders.Clear();
    }

    public bool IsReady()
    {
        return true;
    }

    /// <summary>
    /// Count, then x, y, z, volume, type of every non-empty voxel.
    /// </summary>
    public void Serialize(BinaryWriter w)
    {
        w.Write(voxels.Count);
        foreach (KeyValuePair<long, Voxel> pair in voxels)
        {
            w.Write(Axis(pair.Key, 42));
            w.Write(Axis(pair.Key, 21));
            w.Write(Axis(pair.Key, 0));
            w.Write(pair.Value.Volume);
            w.Write(pair.Value.Type);
        }
    }

    public void Deserialize(BinaryReader r)
    {
        Clear();
        int count = r.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            int x = r.ReadInt32();
            int y = r.ReadInt32();
            int z = r.ReadInt32();
            byte volume = r.ReadByte();
            byte type = r.ReadByte();
            WriteVoxel(x, y, z, type, volume);
        }
    }
}
