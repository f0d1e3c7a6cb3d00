/*
 * Holds a 3D grid of byte voxel values, stamps it into the voxel terrain, and builds rotated or
 * rescaled grids from it. Reads go through GetValue, which returns 0 outside the grid, so
 * interpolation and copying near the edges treat the outside as empty. Rotate and Scale return
 * this same instance for an identity argument; otherwise they return a new Artifact over a new
 * array and leave the source untouched. Write is the only member that changes the terrain.
 */
using UnityEngine;
using LinqTools;
using System.Collections.Generic;

namespace Cyrivan.ArtifactNs
{
    public class Artifact
    {
        /// <summary>
        /// Pairs a rotated sample position with the value read from its source cell before
        /// rotation.
        /// </summary>
        private struct PV
        {
            public Vector3 point;
            public byte value;
        }

        /// <summary>
        /// Indexed as [x, y, z], and the three size properties read its dimensions. The constructor
        /// keeps the caller's array reference, so any later change to that array by either side is
        /// shared.
        /// </summary>
        private byte[,,] data;

        public Artifact(byte[,,] data)
        {
            this.data = data;
        }

        public int SizeX { get { return data.GetLength(0); } }

        public int SizeY { get { return data.GetLength(1); } }

        public int SizeZ { get { return data.GetLength(2); } }

        public void Write(Vector3 worldPos, byte type)
        {
            int wx, wy, wz;

            // Converts the world position to terrain cell coordinates before stamping.
            VoxelTerrainUtils.WorldPos2Local(worldPos.x, worldPos.y, worldPos.z, out wx, out wy, out wz);

            Write(wx, wy, wz, type);
        }

        public void Write(int wx, int wy, int wz, byte type)
        {
            // Only x and z are shifted by half the size, so the grid is centred horizontally on
            // the target cell while its bottom layer sits at wy. Example: SizeX 5 and wx 100 give
            // integer 5/2 = 2, so the grid covers columns 98 to 102.
            wx -= SizeX / 2;
            wz -= SizeZ / 2;

            for (int i = 0; i < SizeX; i++)
            {
                for (int j = 0; j < SizeY; j++)
                {
                    for (int k = 0; k < SizeZ; k++)
                    {
                        // Every cell is written, zeros included, so the whole box is overwritten
                        // with the given type and this grid's values.
                        VoxelTerrainUtils.WriteVoxel(wx + i, wy + j, wz + k, type, GetValue(i, j, k));
                    }
                }
            }
        }

        public Artifact Rotate(Vector3 rotation)
        {
            // A zero rotation returns this same instance, not a copy.
            if (rotation == Vector3.zero)
            {
                return this;
            }

            Vector3 size = new Vector3(SizeX, SizeY, SizeZ);
            Vector3 offset = 0.5f * size;

            // TRS rotates points about the grid origin and then moves them by half the size. The
            // adjustment step below shifts the result back to non-negative cells in either case.
            Matrix4x4 matrix = Matrix4x4.TRS(offset, Quaternion.Euler(rotation), Vector3.one);

            List<PV> pvList = new List<PV>();

            for (float ii = 0; ii < size.x; ii++)
            {
                for (float jj = 0; jj < size.y; jj++)
                {
                    for (float kk = 0; kk < size.z; kk++)
                    {
                        Vector3 pp = new Vector3(ii, jj, kk);

                        // The loop counters hold whole numbers, so the ceiling is simply the cell
                        // index. The value is read before the point is transformed.
                        byte value = GetValue(
                                         Mathf.CeilToInt(pp.x),
                                         Mathf.CeilToInt(pp.y),
                                         Mathf.CeilToInt(pp.z)
                                     );

                        pp = matrix.MultiplyPoint(pp);

                        pvList.Add(new PV()
                            {
                                point = pp,
                                value = value
                            });
                    }
                }
            }

            // adjust
            int adjustX = -Mathf.CeilToInt(pvList.Min(m => m.point.x));
            int adjustY = -Mathf.CeilToInt(pvList.Min(m => m.point.y));
            int adjustZ = -Mathf.CeilToInt(pvList.Min(m => m.point.z));

            // Each point is shifted by the negated ceiling of the minimum on each axis, which
            // brings that minimum into (-1, 0]. Its ceiling is then 0, so every cell index is
            // non-negative. Example: a minimum x of -2.3 gives CeilToInt -2 and adjustX 2, so that
            // point moves to -0.3 and lands in cell 0.
            for (int i = 0; i < pvList.Count; i++)
            {
                // PV is a struct, so the change is made on a copy that must be written back into
                // the list.
                PV pv = pvList[i];

                Vector3 pos = pv.point;
                pos.x = adjustX + pos.x;
                pos.y = adjustY + pos.y;
                pos.z = adjustZ + pos.z;

                pv.point = pos;

                pvList[i] = pv;
            }

            int arrayX = Mathf.CeilToInt(pvList.Max(m => m.point.x)) + 1;
            int arrayY = Mathf.CeilToInt(pvList.Max(m => m.point.y)) + 1;
            int arrayZ = Mathf.CeilToInt(pvList.Max(m => m.point.z)) + 1;


            // Sizes the grid one past the ceiling of the max coordinate, so every point's cell is
            // in range.
            byte[, ,] data = new byte[arrayX, arrayY, arrayZ];

            for (int i = 0; i < pvList.Count; i++)
            {
                int xx = Mathf.CeilToInt(pvList[i].point.x);
                int yy = Mathf.CeilToInt(pvList[i].point.y);
                int zz = Mathf.CeilToInt(pvList[i].point.z);

                xx = Mathf.Min(arrayX - 1, xx);
                yy = Mathf.Min(arrayY - 1, yy);
                zz = Mathf.Min(arrayZ - 1, zz);

                // When several source points round to the same cell, the later one in loop order
                // wins. Cells that no point reaches stay 0.
                data[xx, yy, zz] = pvList[i].value;
            }

            return new Artifact(data);
        }

        public Artifact Scale(Vector3 scale)
        {
            if (scale == Vector3.one)
            {
                return this;
            }

            int oldSizeX = SizeX;
            int oldSizeY = SizeY;
            int oldSizeZ = SizeZ;

            // New sizes are floored products. Example: size 10 with scale 1.5 gives 15 cells, and
            // cell 4 samples source position 4 / 1.5 = 2.667, which is floor 2 with fraction 0.667
            // along that axis. A zero scale gives an empty grid.
            int newSizeX = Mathf.FloorToInt(oldSizeX * scale.x);
            int newSizeY = Mathf.FloorToInt(oldSizeY * scale.y);
            int newSizeZ = Mathf.FloorToInt(oldSizeZ * scale.z);

            byte[, ,] data = new byte[newSizeX, newSizeY, newSizeZ];

            for (int i = 0; i < newSizeX; i++)
            {
                float sX = i / scale.x;
                int sfX = Mathf.FloorToInt(sX);

                for (int j = 0; j < newSizeY; j++)
                {
                    float sY = j / scale.y;
                    int sfY = Mathf.FloorToInt(sY);

                    for (int k = 0; k < newSizeZ; k++)
                    {
                        float sZ = k / scale.z;
                        int sfZ = Mathf.FloorToInt(sZ);

                        Vector3 pos = new Vector3(sX - sfX, sY - sfY, sZ - sfZ);
                        // The interpolated result lies between 0 and 255 because it blends byte
                        // values, so rounding and the byte cast keep it in range.
                        data[i, j, k] = (byte)Mathf.RoundToInt(CubicLerp(sfX, sfY, sfZ, pos));
                    }
                }
            }

            return new Artifact(data);
        }

        private float CubicLerp(int floorx, int floory, int floorz)
        {
            float v = GetValue(floorx, floory, floorz) +

                GetValue(floorx + 1, floory, floorz) +

                GetValue(floorx, floory + 1, floorz) +

                GetValue(floorx, floory, floorz + 1) +

                GetValue(floorx + 1, floory + 1, floorz) +

                GetValue(floorx, floory + 1, floorz + 1) +

                GetValue(floorx + 1, floory, floorz + 1) +

                GetValue(floorx + 1, floory + 1, floorz + 1);

            return v / 8f;
        }

        /// <summary>
        /// Trilinear interpolation over the 2x2x2 block whose lowest corner is the given cell, with
        /// point holding the fractions along x, y and z. Mathf.Lerp clamps each fraction to 0..1.
        /// Corners past the edge read as 0, so values fade toward the border.
        /// </summary>
        public float CubicLerp(int floorx, int floory, int floorz, Vector3 point)
        {
            byte v0 = GetValue(floorx, floory, floorz);
            byte v1 = GetValue(floorx + 1, floory, floorz);
            byte v2 = GetValue(floorx, floory + 1, floorz);
            byte v3 = GetValue(floorx, floory, floorz + 1);
            byte v4 = GetValue(floorx + 1, floory + 1, floorz);
            byte v5 = GetValue(floorx, floory + 1, floorz + 1);
            byte v6 = GetValue(floorx + 1, floory, floorz + 1);
            byte v7 = GetValue(floorx + 1, floory + 1, floorz + 1);

            // Corners are passed in order around each face: (x0,y0), (x1,y0), (x1,y1), (x0,y1).
            // The first face lies at floorz and the second at floorz+1, and the two results are
            // blended by point.z.
            float v0134 = SquareLerp(v0, v1, v4, v2, point.x, point.y);
            float v2567 = SquareLerp(v3, v6, v7, v5, point.x, point.y);

            float res = Mathf.Lerp(v0134, v2567, point.z);
            return res;
        }

        /// <summary>
        /// Interpolates along x on the edge from v0 to v1 and on the opposite edge from v3 to v2,
        /// then blends those two results along y. This matches the corner order passed in above.
        /// </summary>
        private float SquareLerp(float v0, float v1, float v2, float v3, float xt, float yt)
        {
            float t1 = Mathf.Lerp(v0, v1, xt);
            float t2 = Mathf.Lerp(v3, v2, xt);
            float res = Mathf.Lerp(t1, t2, yt);
            return res;
        }

        private byte GetValue(int x, int y, int z)
        {
            // An out-of-range coordinate on any axis returns 0 instead of throwing.
            if (x < 0 || x >= SizeX)
            {
                return 0;
            }

            if (y < 0 || y >= SizeY)
            {
                return 0;
            }

            if (z < 0 || z >= SizeZ)
            {
                return 0;
            }

            return data[x, y, z];
        }

        /// <summary>
        /// Writes with an out-of-range coordinate are silently ignored.
        /// </summary>
        public void Set(int x, int y, int z, byte value)
        {
            if (x < 0 || x >= SizeX)
            {
                return;
            }

            if (y < 0 || y >= SizeY)
            {
                return;
            }

            if (z < 0 || z >= SizeZ)
            {
                return;
            }

            data[x, y, z] = value;
        }
    }
}
