using System;
using System.IO;

namespace Cyrivan.ArtifactNs
{
    /// <summary>
    /// The contents of a .art file: three little-endian int32 sizes (x, y, z), then one volume byte
    /// per cell, x outermost and z innermost.
    /// </summary>
    public class VArtifactData
    {
        private byte[,,] voxels;

        /// <summary>
        /// False for data too short for its sizes or with a size below 1.
        /// </summary>
        public bool Import(byte[] rawData)
        {
            voxels = null;
            if (rawData == null || rawData.Length < 12)
            {
                return false;
            }
            using (BinaryReader r = new BinaryReader(new MemoryStream(rawData)))
            {
                int sx = r.ReadInt32();
                int sy = r.ReadInt32();
                int sz = r.ReadInt32();
                if (sx < 1 || sy < 1 || sz < 1 || (long)sx * sy * sz != rawData.Length - 12)
                {
                    return false;
                }
                byte[,,] grid = new byte[sx, sy, sz];
                for (int x = 0; x < sx; x++)
                {
                    for (int y = 0; y < sy; y++)
                    {
                        for (int z = 0; z < sz; z++)
                        {
                            grid[x, y, z] = r.ReadByte();
                        }
                    }
                }
                voxels = grid;
            }
            return true;
        }

        public byte[,,] FetchVoxels()
        {
            return voxels;
        }
    }
}
