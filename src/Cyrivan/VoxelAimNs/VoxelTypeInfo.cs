/*
 * Holds one row of the voxel material table, with each field filled from the column named in its
 * DbField attribute. VoxelTarget matches type against the centre voxel's type byte, then uses
 * soundId, fxId and itemDropId for the sound, effect and drops after a successful dig.
 */
using UnityEngine;

namespace Cyrivan.VoxelAimNs
{
    public class VoxelTypeInfo
    {
        [DbReader.DbField("VoxelType", ',')]
        public int type;

        [DbReader.DbField("VsoundID", ',')]
        public int soundId;

        [DbReader.DbField("VeffectID", ',')]
        public int fxId;

        [DbReader.DbField("Damage", ',')]
        public int damage;

        [DbReader.DbField("DropId", ',')]
        public int itemDropId;
    }
}
