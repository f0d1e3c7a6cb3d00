using System.IO;
using UnityEngine;

namespace Cyrivan.TreeNs
{
    /// <summary>
    /// One tree of the terrain: its shape, hit points, felling day and shakes today. A felled tree
    /// whose type has a stump model stays as a stump; otherwise nothing is left of it until it
    /// regrows.
    /// </summary>
    public class MyTreeInstance
    {
        private TreeGeometry geometry;
        private TreeData data;
        private float hp;
        /// <summary>
        /// Game day of the felling; -1 while standing.
        /// </summary>
        private int cutDay = -1;
        private int kickCount;

        public GameObject TreeProxy;
        public bool CanRegrow = true;
        public bool Forbidden;

        public int PrototypeIndex
        {
            get { return geometry.prototypeIndex; }
        }

        public string GetTreeDataName()
        {
            return data == null ? null : data.treePrefabName;
        }

        /// <summary>
        /// Puts loaded data on a restored tree; its hit points stay as saved.
        /// </summary>
        public void InitTreeData(TreeData treeData)
        {
            data = treeData;
        }

        /// <summary>
        /// A new tree type: a standing tree gets the type's full hit points.
        /// </summary>
        public void SetTreeData(TreeData treeData)
        {
            data = treeData;
            if (!IsTrunkCuted())
            {
                hp = data == null ? 0 : data.hp;
            }
        }

        public TreeData GetTreeData()
        {
            return data;
        }

        public TreeGeometry GetTreeInstance()
        {
            return geometry;
        }

        public Vector3 GetPos()
        {
            return geometry.position;
        }

        public float GetWidthScale()
        {
            return geometry.widthScale;
        }

        public float GetHeightScale()
        {
            return geometry.heightScale;
        }

        public float GetHpPercent()
        {
            if (data == null || data.hp <= 0)
            {
                return 0;
            }
            return hp / data.hp;
        }

        public bool IsTrunk()
        {
            return !IsTrunkCuted();
        }

        public bool IsTrunkCuted()
        {
            return cutDay >= 0;
        }

        public bool HasStub()
        {
            return data != null && !string.IsNullOrEmpty(data.rootPile);
        }

        public bool IsStub()
        {
            return IsTrunkCuted() && HasStub();
        }

        /// <summary>
        /// Felled and without a stump: nothing of it stands.
        /// </summary>
        public bool IsDeleted()
        {
            return IsTrunkCuted() && !HasStub();
        }

        public bool CanChop()
        {
            return data != null && IsTrunk();
        }

        public bool CanKick()
        {
            return data != null && IsTrunk() && kickCount < data.kickCount;
        }

        public bool AddKickCount()
        {
            if (data == null || kickCount >= data.kickCount)
            {
                return false;
            }
            kickCount++;
            return true;
        }

        public void ResetTreeKick()
        {
            kickCount = 0;
        }

        /// <summary>
        /// Hit points never go below 0; reaching 0 fells the trunk (TreesManager then calls Cut).
        /// </summary>
        public bool ChangeHp(float hpChange)
        {
            if (!IsTrunk())
            {
                return false;
            }
            float old = hp;
            hp = Mathf.Max(0, hp + hpChange);
            if (hp <= 0)
            {
                cutDay = 0;
            }
            return hp != old;
        }

        public void Cut(int day)
        {
            hp = 0;
            cutDay = day;
        }

        public int GetCutDay()
        {
            return cutDay;
        }

        public void Regrow()
        {
            cutDay = -1;
            hp = data == null ? 0 : data.hp;
            kickCount = 0;
        }

        public void Serialize(BinaryWriter w)
        {
            IO.WriteVector3(w, geometry.position);
            w.Write(geometry.rotation);
            w.Write(geometry.widthScale);
            w.Write(geometry.heightScale);
            w.Write(geometry.prototypeIndex);
            w.Write(hp);
            w.Write(cutDay);
            w.Write(kickCount);
        }

        public void Deserialize(BinaryReader r)
        {
            geometry.position = IO.ReadVector3(r);
            geometry.rotation = r.ReadSingle();
            geometry.widthScale = r.ReadSingle();
            geometry.heightScale = r.ReadSingle();
            geometry.prototypeIndex = r.ReadInt32();
            hp = r.ReadSingle();
            cutDay = r.ReadInt32();
            kickCount = r.ReadInt32();
        }
    }
}
