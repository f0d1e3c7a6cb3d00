/*
 * Makes a spot of voxel terrain act as a skill target, and Set must supply the ray origin,
 * direction, centre, intensity and radius before any skill uses it. A negative HP change casts a
 * square grid of rays along the direction and lowers voxel volumes around each hit. If any volume
 * changed and the centre voxel has material info, it then drops items, spawns an effect and plays
 * a sound. Material info comes from the Voxel_Material table, loaded on the first lookup and kept
 * in the instance. Many interface members return fixed values or do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using Cyrivan.ProjectileNs;
using Cyrivan.ClashNs;
using Cyrivan.ClashDetectNs;
using Cyrivan.SkillNs;
using Cyrivan.EffectNs;
using Cyrivan.AudioNs;

namespace Cyrivan.VoxelAimNs
{
    public class VoxelTarget : ISkillEffect, ISkillable, ISkillReceivable
    {
        private Vector3 origin;
        private Vector3 dir;
        private Vector3 center;

        private float intensity;
        private float radius;

        private List<VoxelTypeInfo> voxelTypeInfoList;
        /// <summary>
        /// Loads the table on first use. Find returns the first row whose type equals the byte, or
        /// null if none does.
        /// </summary>
        private VoxelTypeInfo GetVoxelTypeInfo(byte type)
        {
            if (voxelTypeInfoList == null)
            {
                Init();
            }

            return voxelTypeInfoList.Find(item =>
                {
                    if (type == item.type)
                    {
                        return true;
                    }

                    return false;
                });
        }

        private Vector3 GetCenter()
        {
            return center;
        }

        private byte GetCenterVoxelType()
        {
            int wx;
            int wy;
            int wz;

            // Reads the voxel in the terrain cell that contains the centre.
            VoxelTerrainUtils.WorldPos2Local(center.x, center.y, center.z, out wx, out wy, out wz);

            return VoxelTerrainUtils.ReadVoxel(wx, wy, wz).Type;
        }

        public VoxelTypeInfo GetVoxelTypeInfo()
        {
            byte type = GetCenterVoxelType();

            // Type 0 returns null without logging. A non-zero type missing from the table is
            // logged as an error and also returns null.
            if (type == 0)
            {
                return null;
            }

            VoxelTypeInfo vInfo = GetVoxelTypeInfo(type);

            if (vInfo == null)
            {
                Debug.LogError("has no type info:" + type);
            }

            return vInfo;
        }

        private void Init()
        {
            SqliteDataReader reader = LocalDb.cur.ReadFullTable("Voxel_Material");

            voxelTypeInfoList = DbReader.Read<VoxelTypeInfo>(reader, 20);
        }

        public void Set(Vector3 originPoint, Vector3 dir, Vector3 center, float intensity, float radius)
        {
            this.origin = originPoint;
            this.dir = dir;
            this.intensity = intensity;
            this.radius = radius;
            this.center = center;
        }

        private DmgResult ApplyDmg(float intensity)
        {
            return ApplyDigs(origin, dir, intensity, radius);
        }

        private DmgResult ApplyDigs(Vector3 origin, Vector3 dir, float intensity, float radius)
        {
            DmgResult dr = DmgResult.Failed;

            // digOffset is the radius rounded to whole units, and rays are laid out on a
            // count-by-count square. Example: radius 2 gives offsets -2..2 and 25 rays, while
            // radius 0.4 gives a single ray from the origin.
            int digOffset = Mathf.RoundToInt(radius / 1);
            // The rotation maps forward onto dir, so moveX and moveY are perpendicular unit
            // vectors spanning the plane at right angles to the rays.
            Quaternion moveToDir = Quaternion.FromToRotation(Vector3.forward, dir);

            int count = 2 * digOffset + 1;

            Vector3 moveY = moveToDir * Vector3.up;
            Vector3 moveX = moveToDir * Vector3.right;

            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < count; j++)
                {
                    Vector3 from = (moveY) * (i - digOffset) + (moveX) * (j - digOffset) + origin;

                    float dis = Vector3.Distance(from, origin);
                    // Dig strength falls off exponentially with a ray's distance from the centre
                    // ray. The centre ray gets the full intensity, a ray one unit away about 0.37
                    // of it, and a diagonal neighbour at sqrt(2) about 0.24.
                    float dig = intensity / Mathf.Exp(dis);

                    RaycastHit hit;
                    // Each ray travels at most 20 units and hits only colliders on the voxel
                    // layer. A miss contributes nothing.
                    if (Physics.Raycast(from, dir, out hit, 20, 1 << Layers.Voxel))
                    {
                        DmgResult result = ApplyDig(hit.point, dig);

                        if (result == DmgResult.Success)
                        {
                            // The result is Success if any single ray changed at least one voxel.
                            dr = DmgResult.Success;
                        }
                    }
                }
            }

            return dr;
        }

        private DmgResult ApplyDig(Vector3 point, float digVolume)
        {
            int floorx;
            int floory;
            int floorz;

            // Takes the floored cell under the hit point; the loops then visit that cell and the
            // next one along each axis, a 2x2x2 block of eight voxels.
            VoxelTerrainUtils.WorldPos2FloorLocal(point.x, point.y, point.z, out floorx, out floory, out floorz);

            DmgResult dr = DmgResult.Failed;
            int maxDis = 1;

            for (int offx = 0; offx <= maxDis; offx++)
            {
                for (int offy = 0; offy <= maxDis; offy++)
                {
                    for (int offz = 0; offz <= maxDis; offz++)
                    {
                        int x = floorx + offx;
                        int y = floory + offy;
                        int z = floorz + offz;

                        Voxel voxel = VoxelTerrainUtils.ReadVoxel(x, y, z);
                        Vector3 posOfVoxel = VoxelTerrainUtils.Local2World(x, y, z);

                        float dis = Vector3.Distance(posOfVoxel, point);
                        // Scales distance by sqrt(2), so a voxel that far away or farther loses
                        // nothing.
                        float temp = Mathf.Min(dis / (maxDis * Mathf.Sqrt(2f)), 1f);

                        float newVol = voxel.Volume;

                        // Voxels already at volume 0 are skipped and do not count toward success.
                        if (newVol > 0)
                        {
                            // A voxel loses digVolume times (1 - temp), so nearer voxels lose
                            // more. Example: a distance of 0.5 gives temp 0.354, a loss of about
                            // 65% of digVolume. The result is clamped at 0 and then truncated by
                            // the byte cast.
                            newVol -= (digVolume * (1 - temp));

                            if (newVol < 0)
                            {
                                newVol = 0;
                            }

                            byte bNewValue = (byte)newVol;

                            if (bNewValue == 128)
                            {
                                bNewValue = 127;
                            }

                            // The voxel keeps its type, and only the volume is rewritten.
                            VoxelTerrainUtils.WriteVoxel(x, y, z, voxel.Type, bNewValue);

                            dr = DmgResult.Success;
                        }
                    }
                }
            }

            return dr;
        }

        #region ISkillReceiver
        /// <summary>
        /// Reports zero defence and zero anti-critical to clash calculations.
        /// </summary>
        ClashNs.Sufferer ISkillReceivable.GetClashSufferer()
        {
            return new ClashNs.Sufferer()
            {
                dfc = 0,
                antiCritical = 0
            };
        }

        private void DropItem(int itemDropId, float dmg)
        {
            // The expected drop count is dmg / 600, and the fractional part is the chance of one
            // extra drop. Example: dmg 1500 gives 2.5, so 2 drops plus a third one half of the
            // time.
            float tmp = dmg / 600;

            int num = (int)tmp;
            float rand = Random.Range(0, 1f);

            if (rand < (tmp - Mathf.Floor(tmp)))
            {
                num += 1;
            }

            int i = 0;
            while (i++ < num)
            {
                // Each drop calls the drop manager once with the same list id, at the centre.
                Cyrivan.ModuleNs.Module<Cyrivan.ItemDropNs.ItemDropManager>.Self.DropItemListById(itemDropId, center);
            }
        }

        void ISkillReceivable.ApplyHpChange(ISkillCastable caster, HpChange hpChange, HitResult hitInfo)
        {
            // Zero or positive changes are ignored, so only damage digs.
            if (hpChange.value >= 0)
            {
                return;
            }

            // Damage is the negated change scaled by the intensity from Set. Example: value -10
            // with intensity 2 gives 20, which ApplyDmg then uses as the dig strength.
            float dmg = (-hpChange.value) * intensity;

            DmgResult bHasChange = ApplyDmg(dmg);

            // The centre type is read after digging, so it reflects the terrain as the dig left
            // it.
            VoxelTypeInfo vInfo = GetVoxelTypeInfo();

            if (vInfo != null && bHasChange == DmgResult.Success)
            {
                DropItem(vInfo.itemDropId, dmg);

                ModuleNs.Module<EffectMgr>.Self.Create(GetCenter(), vInfo.fxId);
                ModuleNs.Module<AudioModule>.Self.PlayEffect2D(vInfo.soundId, false);
            }
        }

        void ISkillReceivable.ApplyBuff(ISkillCastable caster, BuffNs.BuffItem buffItem)
        {
        }

        IShootable ISkillReceivable.GetShootable()
        {
            return null;
        }

        ClashTarget ISkillReceivable.GetClashTarget()
        {
            return null;
        }

        int ISkillReceivable.GetFactionId()
        {
            return 6;
        }

        void ISkillReceivable.ForcedMove(Vector3 initVelocity, string animation, float minTime)
        {
        }

        void ISkillReceivable.TryDoAction(ACT.ACType type, ACT.ACTPara para)
        {
        }

        int ISkillReceivable.GetMatId()
        {
            return 7;
        }
        #endregion

        #region ISkillable

        bool ISkillable.IsValide()
        {
            return true;
        }

        ISkillEffect ISkillable.GetEffectPlayer()
        {
            // Returns itself, so effects requested by skills are spawned at the centre through the
            // ISkillEffect members below.
            return this;
        }

        void ISkillable.PlayeAnimation(string animationName)
        {
        }

        void ISkillable.StopAnimation(string animationName)
        {
        }

        Vector3 ISkillable.GetPos()
        {
            return GetCenter();
        }
        #endregion

        #region ISkillEffect

        object ISkillEffect.Create(int id)
        {
            return ModuleNs.Module<EffectMgr>.Self.Create(GetCenter(), id);
        }

        void ISkillEffect.Dispose(object effect)
        {
            // The argument is cast to GameObject, so any other non-null object throws
            // InvalidCastException.
            ModuleNs.Module<EffectMgr>.Self.Destroy((GameObject)effect);
        }
        #endregion
    }
}
