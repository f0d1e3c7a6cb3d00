/*
 * Static helpers around the VoxelTerrainManager singleton. They convert world coordinates to
 * integer voxel indices by rounding, ceiling or flooring, and snap positions to voxel grids. They
 * also read and write single voxels, fill boxes with random voxels and build dungeon terrain from
 * a seed. Terrain can be serialized to and from GZip-compressed bytes. Box and dungeon generation
 * turn a world box into an inclusive index range, using ceiling for the low corner and floor for
 * the high corner, and pass it to RandomMode. Read, write and Clear check for a missing manager,
 * but several other helpers call it directly.
 */
using LinqTools;
using Cyrivan;
using Cyrivan.Maths;
using Cyrivan.ScenarioNs;
using PETools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;
using Random = System.Random;

public class VoxelTerrainUtils
{
    /// <summary>
    /// Edge length of one voxel in world units; every conversion divides or multiplies by it.
    /// </summary>
    const float VoxelSize = 1f;

    /// <summary>
    /// How many SimplexNoise and Random instances each dungeon generation builds.
    /// </summary>
    static int seedCount = 10;

    /// <summary>
    /// Defaults for caveMode 0 dungeon generation, overridden when otherParams is supplied.
    /// </summary>
    static float dunVoxelFrequency0 = 0.015625f;
    static float dunStuffValue0 = 0.12f;

    #region 转换
    /// <summary>
    /// Mathf.RoundToInt returns the even integer for .5 cases, e.g. 2.5 gives 2 and 3.5 gives 4.
    /// </summary>
    public static void WorldPos2Local(float worldX, float worldY, float worldZ, out int x, out int y, out int z)
    {
        x = Mathf.RoundToInt(worldX / VoxelSize);
        y = Mathf.RoundToInt(worldY / VoxelSize);
        z = Mathf.RoundToInt(worldZ / VoxelSize);
    }
    /// <summary>
    /// Ceiling maps 2.1 to 3 and -2.9 to -2, so a low corner lands on the first index inside the
    /// box.
    /// </summary>
    public static void WorldPos2CeilLocal(float worldX, float worldY, float worldZ, out int x, out int y, out int z)
    {
        x = Mathf.CeilToInt(worldX / VoxelSize);
        y = Mathf.CeilToInt(worldY / VoxelSize);
        z = Mathf.CeilToInt(worldZ / VoxelSize);
    }
    /// <summary>
    /// Floor maps 2.9 to 2 and -2.1 to -3, so a high corner lands on the last index inside the box.
    /// </summary>
    public static void WorldPos2FloorLocal(float worldX, float worldY, float worldZ, out int x, out int y, out int z)
    {
        x = Mathf.FloorToInt(worldX / VoxelSize);
        y = Mathf.FloorToInt(worldY / VoxelSize);
        z = Mathf.FloorToInt(worldZ / VoxelSize);
    }
    public static int WorldValue2FloorLocal(float value)
    {
        return Mathf.FloorToInt(value / VoxelSize);
    }
    /// <summary>
    /// Unlike the integer overload, this keeps fractional local coordinates without rounding.
    /// </summary>
    public static Vector3 WorldPos2Local(Vector3 pos)
    {
        Vector3 local = pos / VoxelSize;
        return local;
    }
    public static Vector3 Local2World(int x, int y, int z)
    {
        return new Vector3(x * VoxelSize, y * VoxelSize, z * VoxelSize);
    }
    #endregion

    #region Position Round
    /// <summary>
    /// Snaps to multiples of voxelCount voxels; with voxelCount 4, x 5.9 gives 5.9/4 = 1.475, which
    /// rounds to 1, giving 4.
    /// </summary>
    public static Vector3 RoundToVoxelWorldPosition(Vector3 pos, int voxelCount = 1)
    {
        float voxelSize = VoxelSize * voxelCount;
        var result = new Vector3(
            Mathf.RoundToInt(pos.x / voxelSize) * voxelSize,
            Mathf.RoundToInt(pos.y / voxelSize) * voxelSize,
            Mathf.RoundToInt(pos.z / voxelSize) * voxelSize
        );
        return result;
    }
    public static Vector3 CeilToVoxelWorldPosition(Vector3 pos, int voxelCount = 1)
    {
        float voxelSize = VoxelSize * voxelCount;
        var result = new Vector3(
             Mathf.CeilToInt(pos.x / voxelSize) * voxelSize,
             Mathf.CeilToInt(pos.y / voxelSize) * voxelSize,
             Mathf.CeilToInt(pos.z / voxelSize) * voxelSize
        );
        return result;
    }
    public static Vector3 FloorToVoxelWorldPosition(Vector3 pos, int voxelCount = 1)
    {
        float voxelSize = VoxelSize * voxelCount;
        var result = new Vector3(
            Mathf.FloorToInt(pos.x / voxelSize) * voxelSize,
            Mathf.FloorToInt(pos.y / voxelSize) * voxelSize,
            Mathf.FloorToInt(pos.z / voxelSize) * voxelSize
        );
        return result;
    }
    #endregion

    #region 查询
    /// <summary>
    /// True when the voxel at the rounded position has any nonzero Volume.
    /// </summary>
    public static bool IsVaildVoxel(Vector3 position)
    {
        int x = 0;
        int y = 0;
        int z = 0;
        WorldPos2Local(position.x, position.y, position.z, out x, out y, out z);
        return ReadVoxel(x, y, z).Volume > 0;
    }

    /// <summary>
    /// Scans a cube of digGridCount voxels per edge around the rounded center and reports whether
    /// any voxel has volume; for count 3 the offsets are -1..+1, for count 4 they are -2..+1.
    /// </summary>
    public static bool IsValidVoxelArea(Vector3 center, int digGridCount)
    {
        bool gothit = false;
        int dgCt = digGridCount;
        var pos = center;

        int x0, y0, z0;

        WorldPos2Local(pos.x, pos.y, pos.z, out x0, out y0, out z0);
        int halfGridCount = Mathf.FloorToInt(dgCt / 2f);

        for (int x = 0; x < dgCt; x++)
        {
            for (int y = 0; y < dgCt; y++)
            {
                for (int z = 0; z < dgCt; z++)
                {
                    Vector3 para = Local2World(x0 - halfGridCount + x, y0 - halfGridCount + y, z0 - halfGridCount + z);

                    bool isHit = IsVaildVoxel(para);

                    if (isHit && !gothit)
                    {
                        gothit = true;
                    }
                }
            }
        }

        return gothit;
    }
    #endregion

    #region 写入
    /// <summary>
    /// Rounds world coordinates to the nearest index before writing; volume defaults to 255.
    /// </summary>
    public static void WriteVoxel(float xf, float yf, float zf, byte type, byte volume = 255)
    {
        if (null == VoxelTerrainManager.GetInstance)
        {
            Debug.LogError("VoxelTerrainManager is null");
            return;
        }
        int xi, yi, zi;
        WorldPos2Local(xf, yf, zf, out xi, out yi, out zi);
        VoxelTerrainManager.GetInstance.WriteVoxel(xi, yi, zi, type, volume);
    }
    public static void WriteVoxel(int x, int y, int z, byte type, byte volume = 255)
    {
        if (null == VoxelTerrainManager.GetInstance)
        {
            Debug.LogError("VoxelTerrainManager is null");
            return;
        }
        VoxelTerrainManager.GetInstance.WriteVoxel(x, y, z, type, volume);
    }
    #endregion

    #region 读取

    /// <summary>
    /// Without a manager this logs an error and returns new Voxel(0, 0) instead of throwing.
    /// </summary>
    public static Voxel ReadVoxel(float xf, float yf, float zf)
    {
        if (null == VoxelTerrainManager.GetInstance)
        {
            Debug.LogError("VoxelTerrainManager is null");
            return new Voxel(0, 0); ;
        }
        int xi, yi, zi;
        WorldPos2Local(xf, yf, zf, out xi, out yi, out zi);
        var voxel = VoxelTerrainManager.GetInstance.ReadVoxel(xi, yi, zi);
        return voxel;
    }

    public static Voxel ReadVoxel(int x, int y, int z)
    {
        if (null == VoxelTerrainManager.GetInstance)
        {
            Debug.LogError("VoxelTerrainManager is null");
            return new Voxel(0, 0);
        }
        var voxel = VoxelTerrainManager.GetInstance.ReadVoxel(x, y, z);
        return voxel;
    }
    #endregion

    #region 基础 接口
    /// <summary>
    /// No manager check here, unlike the read and write helpers.
    /// </summary>
    public static void CreateRandomSeed()
    {
        VoxelTerrainManager.GetInstance.GenRandomSeed();
    }

    /// <summary>
    /// Forces a garbage collection after the manager clears its data.
    /// </summary>
    public static void Clear()
    {
        if(null == VoxelTerrainManager.GetInstance)
        {
            return;
        }
        VoxelTerrainManager.GetInstance.Clear();
        GC.Collect();
    }
    /// <summary>
    /// Wraps the fixed type in a lambda and defers to the Func&lt;byte&gt; overload.
    /// </summary>
    public static void GenRandomVoxelBox(
        float stuffValue,
        float centerX,
        float centerY,
        float centerZ,
        float lengthX,
        float lengthY,
        float lengthZ,
        byte type,//VoxelType
        float frequency = 0.05f,
        int randMode = 0,
        byte volume = 255
        )
    {
        GenRandomVoxelBox(stuffValue, centerX, centerY, centerZ, lengthX, lengthY, lengthZ, () => { return type; }, frequency, randMode, volume);
    }
    /// <summary>
    /// Fills the inclusive index box, e.g. center 0 and length 5 gives ceil(-2.5) = -2 to
    /// floor(2.5) = 2, five cells per axis. A stuffValue of 0 returns at once, and 1 or more writes
    /// every cell. A negative value is replaced by a random value in [0,1). The randMode switch
    /// then runs in every case that did not return.
    /// </summary>
    public static void GenRandomVoxelBox(
        float stuffValue,
        float centerX,
        float centerY,
        float centerZ,
        float lengthX,
        float lengthY,
        float lengthZ,
        Func<byte> type,
        float frequency = 0.05f,
        int randMode = 0,
        byte volume = 255
        )
    {
        if (stuffValue == 0)//填充度为0不加载
        {
            return;
        }

        int beginX, beginY, beginZ;
        WorldPos2CeilLocal(centerX - lengthX / 2.0f, centerY - lengthY / 2.0f, centerZ - lengthZ / 2.0f, out beginX, out beginY, out beginZ);
        int endX, endY, endZ;
        WorldPos2FloorLocal(centerX + lengthX / 2.0f, centerY + lengthY / 2.0f, centerZ + lengthZ / 2.0f, out endX, out endY, out endZ);

        SimplexNoise noiseRand = VoxelTerrainManager.NoiseRand;
        Random systemRand = VoxelTerrainManager.SystemRand;


        if (stuffValue >= 1)
        {
            for (int x = beginX; x <= endX; x++)
            {
                for (int y = beginY; y <= endY; y++)
                {
                    for (int z = beginZ; z <= endZ; z++)
                    {
                        VoxelTerrainManager.GetInstance.WriteVoxel(x, y, z, type(), volume);
                    }
                }
            }
        }
        else if (stuffValue < 0)
        {
            // If the random draw is exactly 0, generation stops, as for an explicit 0.
            stuffValue = (float)(systemRand.NextDouble());
            if (stuffValue == 0)
            {
                return;
            }
        }
        switch (randMode)
        {
            case 0://最简单的随机方式1.范围+随机比例 2.噪声+范围+随机比例+温度 特征：一个生成器固化比例
                RandomMode.TheSimplestMode(noiseRand, systemRand, stuffValue, beginX, beginY, beginZ, endX, endY, endZ, type(), frequency, volume);
                break;
            default:
                // An unknown randMode only logs; nothing further is written.
                Debug.LogError("no such randomMode:" + randMode);
                break;
        }
    }

    /// <summary>
    /// Seed is UTC ticks plus the sum of each host-name character times its 1-based position, e.g.
    /// "ab" adds 1*97 + 2*98 = 293. It is returned so callers can pass it to
    /// GenVoxelDungeionTerrain again.
    /// </summary>
    public static long CreateNewVoxelDungeonTerrain(Vector3 centerPos, float lengthX, float lengthY, float lengthZ, float groundHeight, Vector3 entrancePos, string type = "1_1", int caveMode = 0, string[] otherParams = null)
    {
        int netid = 0;
        string hostName = Dns.GetHostName();
        if (hostName != null && hostName != string.Empty)
        {
            char[] chs = hostName.ToCharArray();
            for (int i = 0; i < chs.Length; i++)
            {
                netid += (i + 1) * chs[i];
            }
        }

        long seed = System.DateTime.UtcNow.Ticks + netid;
        GenVoxelDungeionTerrain(seed, centerPos, lengthX, lengthY, lengthZ, groundHeight, entrancePos, type, caveMode, otherParams);
        return seed;
    }

    /// <summary>
    /// Converts the world box, ground height and entrance position into voxel indices. It builds
    /// SimplexNoise generators seeded noiseSeed through noiseSeed + seedCount - 1 and runs the
    /// dungeon generator. Only caveMode 0 generates anything.
    /// </summary>
    public static void GenVoxelDungeionTerrain(long noiseSeed, Vector3 centerPos, float lengthX, float lengthY, float lengthZ, float groundHeight, Vector3 entrancePos, string type = "1_1", int caveMode = 0, string[] otherParams = null)
    {
        if (type == "1")
        {
            // The shorthand "1" expands to a weighted mix of three types.
            type = "1_70,2_15,3_15";
        }
        var typeArray = ParseType(type);
        //用类表示类型和概率
        int beginX, beginY, beginZ;
        WorldPos2CeilLocal(centerPos.x - lengthX / 2.0f, centerPos.y - lengthY / 2.0f, centerPos.z - lengthZ / 2.0f, out beginX, out beginY, out beginZ);
        int endX, endY, endZ;
        WorldPos2FloorLocal(centerPos.x + lengthX / 2.0f, centerPos.y + lengthY / 2.0f, centerPos.z + lengthZ / 2.0f, out endX, out endY, out endZ);
        int stateHeight = WorldValue2FloorLocal(groundHeight);

        int eX, eY, eZ;
        WorldPos2FloorLocal(entrancePos.x, entrancePos.y, entrancePos.z, out eX, out eY, out eZ);

        List<SimplexNoise> noiseSeeds = new List<SimplexNoise>(seedCount);
        for (int i = 0; i < seedCount; ++i)
        {
            noiseSeeds.Add(new SimplexNoise(noiseSeed + i));
        }

        List<Random> systemSeeds = new List<Random>(seedCount);
        for (int i = 0; i < seedCount; ++i)
        {
            systemSeeds.Add(new Random((int)(noiseSeed + 1)));
        }

        if (caveMode == 0)
        {
            float stuffValue = dunStuffValue0;
            float frequency = dunVoxelFrequency0;

            if (otherParams != null)
            {
                // otherParams replaces both defaults and must hold at least two numeric entries.
                ParseVoxelDungeonParam0(otherParams, out stuffValue, out frequency);
            }

            RandomMode.TheSimplestDungeonMode(noiseSeeds, systemSeeds, stuffValue, new INTVECTOR3(beginX, beginY, beginZ), new INTVECTOR3(endX, endY, endZ), stateHeight, new INTVECTOR3(eX, eY, eZ), typeArray, frequency);
        }
    }

    /// <summary>
    /// Parses comma-separated "type_weight" pairs and scales weights to sum to 1: "1_70,2_15,3_15"
    /// gives 0.7, 0.15, 0.15, and "4_1,5_3" gives 0.25, 0.75. An entry without '_' or with
    /// non-numeric parts throws.
    /// </summary>
    static List<VoxelTypeProb> ParseType(string typeStr)
    {
        List<VoxelTypeProb> res = new List<VoxelTypeProb>();
        string[] strs = typeStr.Split(',');
        float sum = 0;
        List<VoxelTypeProb> types = new List<VoxelTypeProb>();
        foreach (var str in strs)
        {
            var voxelStr = str.Split('_');
            var type = byte.Parse(voxelStr[0]);
            var probability = float.Parse(voxelStr[1]);
            sum += probability;
            types.Add(new VoxelTypeProb(type, probability));
        }
        foreach (var t in types)
        {
            res.Add(new VoxelTypeProb(t.type, t.probability / sum));
        }
        return res;
    }

    /// <summary>
    /// True only when Volume is above 127, the same cutoff at which VoxelTerrainSafePos treats a
    /// cell as blocking.
    /// </summary>
    public static bool CanGenItem(Vector3 pos)
    {
        return ReadVoxel(pos.x, pos.y, pos.z).Volume > 127;
    }

    /// <summary>
    /// args[0] is read as stuffValue and args[1] as frequency; fewer than two entries throw.
    /// </summary>
    public static void ParseVoxelDungeonParam0(string[] args, out float stuffValue, out float frequency)
    {
        stuffValue = Convert.ToSingle(args[0]);
        frequency = Convert.ToSingle(args[1]);
    }
    #endregion

    #region 文件接口
    public static bool IsVoxelReady()
    {
        return VoxelTerrainManager.GetInstance.IsReady();
    }
    
    /// <summary>
    /// Writes the whole terrain into a MemoryStream that starts with 20,000,000 bytes of capacity.
    /// The writer is disposed before ToArray so its output is flushed, and ToArray still works on
    /// the closed stream.
    /// </summary>
    public static byte[] GetVoxelData()
    {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(20000000))
        {
            using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
            {
                VoxelTerrainManager.GetInstance.Serialize(writer);
            }
            return stream.ToArray();
        }
    }
    
    /// <summary>
    /// Inverse of LoadGZipCompressedData.
    /// </summary>
    public static byte[] GetGZipCompressedData()
    {
        return GZip.Compress(GetVoxelData());
    }
    
    /// <summary>
    /// Expects bytes produced by GetGZipCompressedData, decompresses them and hands them to the
    /// manager's Deserialize.
    /// </summary>
    public static void LoadGZipCompressedData(byte[] mCacheByteArray)
    {
        mCacheByteArray = GZip.Decompress(mCacheByteArray);

        using (MemoryStream stream = new MemoryStream(mCacheByteArray))
        {
            BinaryReader reader = new BinaryReader(stream);
            VoxelTerrainUtils.Deserialize(reader);
            reader.Close();
            stream.Close();
        }
    }

    public static void Serialize(BinaryWriter w)
    {
        VoxelTerrainManager.GetInstance.Serialize(w);
    }
    public static void Deserialize(BinaryReader r)
    {
        VoxelTerrainManager.GetInstance.Deserialize(r);
    }
    #endregion
    
    #region 地形碰撞
    /// <summary>
    /// 确保当前创建好的地形已经被装入scene
    /// TerrainCollider compnent.
    /// </summary>
    /// <returns></returns>
    public static bool GenTerrainFinish()
    {
        // Reads a static flag of VxTerrainChunkMgr rather than asking VoxelTerrainManager.
        return VxTerrainChunkMgr.TerrainColliderComplete;
    }
    #endregion
}
