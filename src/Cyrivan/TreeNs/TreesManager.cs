/*
 * Manages every tree instance on the map: their per-tree state, their save data, which tree the
 * player is focused on, and the interactive proxy objects built for them. The tree array is filled
 * by Deserialize or InitTrees, and SetPrototypes then matches each tree to a TreeChop row through
 * its prefab name. TickTrees picks the nearest usable tree each call and builds its proxy on
 * demand. Chopping, kicking and the daily regrow and kick reset change tree state. Each change is
 * then pushed to the optional ITreeRenderer inside a Begin/Update/End batch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.ItemDropNs;
using Cyrivan.ConfigNs;
using Cyrivan.TipsNs;

namespace Cyrivan.TreeNs
{

    /// <summary>
    /// Archivable module that depends on SleepModule, whose wake-up event drives daily regrowth and
    /// the kick reset.
    /// </summary>
    [Cyrivan.ModuleNs.ModuleRequire(new Type[]{typeof(SleepModule)})]
    public class TreesManager : Cyrivan.ArchiveNs.ArchivableModule<TreesManager>
	{
        // Prefix joined to a TreeData rootPile to form the Resources path of a stub model.
        const string TreePath = "Terrain/Tree/Model/";
        const string FarmName = "FarmCustomMesh";
        const float disThrottle = 3.5f;			//树木交互时的交互距离
        // Square of disThrottle (3.5 × 3.5), so TickTrees can compare squared distances without a
        // square root; keep the two values in step.
        const float sqrDisThrottle = 12.25f;	//反置12.25

        // Combined with the season by GetPrototypeName; saved after the trees at the end of the
        // archive stream.
        private string prototypeStyle;
        // Indexed by each tree's PrototypeIndex with no bounds check, so every PrototypeIndex must
        // fall inside this array.
        private GameObject[] treePrototypes;
        // Common root for all proxy objects; OnInit and RecycleAllProxy clear its children and
        // ToggleProxy hides them as a group.
        private GameObject treeParent;
        // Rows of the TreeChop table, each with its prefab-name hash cached by InitTreeData for
        // lookup.
        private List<TreeData> treeDataList;
        // Optional; every render call checks it first, so the manager works with no renderer set.
        private ITreeRenderer treeRenderer;
        // Index of the tree currently in range, or -1 when none; only SetFocusTree changes it.
        private int focusTreeIndex = -1;

        // Name of the current season phase, used as the suffix or the whole of the prototype name.
        private string SeasonStr
        {
            get { return Module<TimeManager>.Self.SeasonPhase.ToString(); }
        }
        
		#region 树木管理

		// Master tree list, and the index into it identifies a tree everywhere: proxies, the
		// renderer and the public queries. It is null until Deserialize or InitTrees fills it.
		private MyTreeInstance[] originTrees;

        /// <summary>
        /// 根据名字获取树类型（可以考虑名字字典）
        /// </summary>
        private TreeData GetTreeDataByName(string prefabName)
        {
            // Null or empty names give no TreeData, which is how unknown or missing names are
            // stored.
            if (string.IsNullOrEmpty(prefabName))
            {
                return null;
            }

            // Matching is done on the string hash, with the hash computed in the same run as
            // InitTreeData's, so no hash is ever written to the archive. If two rows share a hash,
            // the first listed row is returned.
            int hash = prefabName.GetHashCode();
            return GetTreeDataByHashCode(hash);
        }

        // Linear scan over treeDataList that returns the first row with an equal hash, or null.
        private TreeData GetTreeDataByHashCode(int nameHashCode)
        {
            for (int i = 0; i < treeDataList.Count; i++)
            {
                if (treeDataList[i].treeNameHashCode == nameHashCode)
                {
                    return treeDataList[i];
                }
            }
            return null;
        }
		#endregion
		#region monoBehaviour

		// Order matters: the data table and the parent object must exist before trees are loaded
		// or proxies created, and the wake-up handler is subscribed last.
		protected override void OnLoad()
		{
			base.OnLoad();

            InitTreeData();
            InitTreeParent();

            Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent += OnDayChanged;
        }

        // Drops the tree array and the proxy objects under treeParent, so old TreeProxy references
        // become meaningless.
        protected override void OnInit()
        {
            base.OnInit();

            originTrees = null;
            GameUtils.ClearChildren(treeParent);
        }

		protected override void OnTerminate ()
		{
			base.OnTerminate ();
		}

		#region 序列化
		// Archive layout: an int tree count, then for each tree a nullable TreeData name followed
		// by the tree's own fields, then prototypeStyle. Deserialize reads it in the same order.
		protected override void Serialize(System.IO.BinaryWriter w)
		{
			//写树木树木数量占4字节
			w.Write(originTrees == null ? 0 : originTrees.Length);
			// The null test in the loop condition pairs with the count of 0 written for a null
			// array.
			for (int i = 0; originTrees != null && i < originTrees.Length;i++ )
			{
				MyTreeInstance myTree = originTrees[i];

				//写树木配置类型
				string treeDataName = myTree.GetTreeDataName();
				// The row's name is saved rather than the row itself; on load it is resolved again
				// through GetTreeDataByName.
				IO.WriteNullableString(w, treeDataName);

				//写树木属性
				myTree.Serialize(w);
			}

            // Written after all trees, so Deserialize must read it last.
            IO.WriteNullableString(w, prototypeStyle);
		}

		// Replaces the tree array with fresh instances built from the stream.
		protected override void Deserialize(System.IO.BinaryReader r)
		{
			//读树木数量
			int treeCount = r.ReadInt32();
			originTrees = new MyTreeInstance[treeCount];

			//循环读树木
			for (int i = 0; i < treeCount; i++)
			{
				//读树木配置类型
				string treeDataName = IO.ReadNullableString(r);

				//读树木属性
				MyTreeInstance myTree = new MyTreeInstance();
				// The tree's own fields follow its name in the stream; the TreeData is attached
				// afterwards, and an unknown name attaches null.
				myTree.Deserialize(r);

				//生成数木类型并设属性
				myTree.InitTreeData(GetTreeDataByName(treeDataName));

				//存树木

				originTrees[i] = myTree;
			}

            // Last field of the layout, matching Serialize.
            prototypeStyle = IO.ReadNullableString(r);
		}
		#endregion
        #endregion



        // Runs regrowth before the kick reset; both loop over originTrees and expect it to be
        // loaded.
        private void OnDayChanged()
        {
            RegrowTrees();
            ResetTreeKick();
        }

        // Fills treeDataList from the TreeChop table and caches each prefab-name hash for the
        // lookups above.
        private void InitTreeData()
        {
            treeDataList = DbReader.Read<TreeData>(LocalDb.cur.ReadFullTable("TreeChop"), 20);
            for (int i = 0; i < treeDataList.Count; i++)
            {
                treeDataList[i].treeNameHashCode = treeDataList[i].treePrefabName.GetHashCode();
            }
        }

        // Creates the parent only once, at the local origin under TransRoot, so repeated loads
        // reuse it.
        private void InitTreeParent()
        {
            if (treeParent == null)
            {
                treeParent = new GameObject("TreeParent");
                treeParent.transform.parent = TransRoot.self.transform;
                treeParent.transform.localPosition = Vector3.zero;
            }
        }

        // With no focus the index is -1, which GetTreeInstance rejects, so this returns null.
        public GameObject FocusTree { get { return GetProxy(focusTreeIndex); } }

        // Wraps the forbidden-area pass in a profiler sample.
        private void LoadAreas()
        {
            CccProfiler.Begin("load forbidden area");
            LoadForbiddenArea();
            CccProfiler.End();
        }

        // Assigning prototypes immediately re-resolves every tree's TreeData, so the tree array
        // must already be set.
        public void SetPrototypes(GameObject[] prototypes)
        {
            treePrototypes = prototypes;
            UpdateTreeData();
        }

        public int GetTreeCount()
        {
            if (originTrees == null)
                return 0;

            return originTrees.Length;
        }

        // Counts only trees whose proxy reference is set.
        public int GetProxyCount()
        {
            if (originTrees == null)
                return 0;

            int count = 0;
            for (int i = 0; i < originTrees.Length; i++)
            {
                if (originTrees[i].TreeProxy != null)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// 手动更新所有砍伐过的树(初始化时使用)
        /// 因为这时还没有渲染器, 不用更新代理和渲染
        /// </summary>
        public void UpdateAllCutTrees()
        {
            // Pushes only trees whose trunk has been cut to the renderer, in a single batch.
            if (originTrees == null || originTrees.Length <= 0)
                return;

            BeginUpdateToTreeRender();
            for (int i = 0; i < originTrees.Length; i++)
            {
                if (!originTrees[i].IsTrunkCuted())
                    continue;
                UpdateToTreeRender(i);
            }
            EndUpdateToTreeRender();
        }

        /// <summary>
        /// 重新树桩的代理(初始化时使用)
        /// </summary>
        public void UpdateAllStub()
        {
            // Builds proxies for stubs that lack one; stubs that already have a proxy are skipped
            // so none are duplicated.
            if (originTrees == null || originTrees.Length <= 0)
                return;

            for (int i = 0; i < originTrees.Length; i++)
            {
                if (!originTrees[i].IsStub())
                    continue;
                if (originTrees[i].TreeProxy != null)
                    continue;
                CreateProxy(i);
            }
        }

        // A null renderer is ignored, so this call cannot clear an existing renderer.
        public void SetTreeRenderer(ITreeRenderer renderer)
        {
            if (renderer != null)
            {
                treeRenderer = renderer;
            }
        }

        /// <summary>
        /// 初始化树列表
        /// 会保留现有的树代理和渲染器
        /// 将所有树丢进去，包括砍完的树桩，但是树桩不会渲染，只会有代理
        /// </summary>
        /// <param name="treeInstances"></param>
        public void InitTrees(MyTreeInstance[] treeInstances)
        {
            // A null argument keeps the current array; the forbidden-area pass still runs on
            // whichever array is current.
            if (treeInstances != null)
            {
                originTrees = treeInstances;
            }
            LoadAreas();
        }

        #region 树实例修改
        /// <summary>
        /// 将prefab根据prototypIndex的区分修改树型
        /// </summary>
        private void UpdateTreeData()
        {
            // For each tree, the name of its prototype prefab selects a TreeData. If that row
            // differs by reference from the one the tree holds, the new row is assigned, the old
            // proxy is destroyed so the next CreateProxy builds the new model, and the tree is
            // re-rendered. Example: prototypes[2].name resolves to row X while the tree holds Y,
            // so the tree switches to X.
            BeginUpdateToTreeRender();
            for (int i = 0; i < originTrees.Length; ++i)
            {
                string prefabName = GetTreePrefabByPrototypeIndex(originTrees[i].PrototypeIndex).name;
                TreeData newTreeData = GetTreeDataByName(prefabName);
                TreeData oldTreeData = originTrees[i].GetTreeData();
                if (newTreeData != oldTreeData)
                {
                    originTrees[i].SetTreeData(newTreeData);
                    if (originTrees[i].TreeProxy != null)
                    {
                        DestroyProxy(originTrees[i].TreeProxy);
                        originTrees[i].TreeProxy = null;
                    }
                    UpdateToTreeRender(i);
                }
            }
            EndUpdateToTreeRender();
        }

        /// <summary>
        /// 获取树对象
        /// </summary>
        private MyTreeInstance GetTreeInstance(int index)
        {
            //风险操作, 下标一定要正确
            if (index < 0 || index >= originTrees.Length)
                return null;
            // Out-of-range indexes, including -1, return null above. IsTrunk, IsStub, HasStub and
            // KickTree use the result without a null check and need a valid index.
            return originTrees[index];
        }

        /// <summary>
        /// 砍树
        /// </summary>
        private void CutTree(int index)
        {
            // The cut day is whole days elapsed since the default GameDateTime. RegrowTrees
            // computes the same day count, so the two can be subtracted.
            MyTreeInstance myTree = GetTreeInstance(index);
            //设置砍树时间
            myTree.Cut((int)(Module<TimeManager>.Self.DateTime - default(Fenbemex.GameDateTime)).TotalDays);

            // 更新渲染
            BeginUpdateToTreeRender();
            // A single-tree update still goes through Begin and End, because the renderer batches
            // its work.
            UpdateToTreeRender(index);
            EndUpdateToTreeRender();
        }

        /// <summary>
        /// 批量更新开始(为了处理优化)
        /// </summary>
        private void BeginUpdateToTreeRender()
        {
            // The Equals(null) test also catches a renderer that is a destroyed Unity object,
            // which a plain != null on the interface reference misses.
            if (treeRenderer != null && !treeRenderer.Equals((object)null))
            {
                treeRenderer.BeginUpdateToTreeRender();
            }
        }

        /// <summary>
        /// 批量更新一棵树(为了处理优化)
        /// </summary>
        private void UpdateToTreeRender(int index)
        {
            if (treeRenderer != null && !treeRenderer.Equals((object)null))
            {
                // Must be called between BeginUpdateToTreeRender and EndUpdateToTreeRender.
                treeRenderer.UpdateTreeInstance(index);
            }
        }

        /// <summary>
        /// 批量更新结束(为了处理优化)
        /// </summary>
        private void EndUpdateToTreeRender()
        {
            if (treeRenderer != null && !treeRenderer.Equals((object)null))
            {
                // Closes the batch opened by BeginUpdateToTreeRender.
                treeRenderer.EndUpdateTreeInstance();
            }
        }

        /// <summary>
        /// 获取树的血量百分比
        /// </summary>
        public float GetHpPercent(int index)
        {
            // An invalid index reports 0 rather than throwing.
            MyTreeInstance myTree = GetTreeInstance(index);
            if (myTree == null)
            {
                return 0;
            }
            return myTree.GetHpPercent();
        }

        /// <summary>
        /// 获取树的外形数据
        /// 砍完后会返回树桩外形数据
        /// </summary>
        public bool GetTreeGeometry(int index, out TreeGeometry treeGeometry)
        {
            // An invalid index yields a default TreeGeometry and false.
            MyTreeInstance myTree = GetTreeInstance(index);
            if (myTree == null)
            {
                treeGeometry = new TreeGeometry();
                return false;
            }

            // Returns the tree's geometry, which the summary says becomes stub geometry once the
            // tree is cut.
            treeGeometry = myTree.GetTreeInstance();
            return true;
        }

        /// <summary>
        /// 获取树数据
        /// </summary>
        public TreeData GetTreeDataByIndex(int index)
        {
            // Null for an invalid index or for a tree whose name matched no row.
            MyTreeInstance myTree = GetTreeInstance(index);
            if (myTree == null)
                return null;
            return myTree.GetTreeData();
        }

        /// <summary>
        /// 是否可以挥刀，树是否激活，没激活不可挥刀
        /// </summary>
        public bool CanKick(int index)
        {
            // An invalid index counts as not kickable.
            MyTreeInstance myTree = GetTreeInstance(index);
            if (myTree == null)
                return false;
            return myTree.CanKick();
        }

        /// <summary>
        /// 是否可砍树
        /// </summary>
        public bool CanChop(int index)
        {
            // An invalid index counts as not choppable.
            MyTreeInstance myTree = GetTreeInstance(index);
            if (myTree == null)
                return false;
            return myTree.CanChop();
        }

        /// <summary>
        /// 是否是树而不是树桩
        /// </summary>
        public bool IsTrunk(int index)
        {
            MyTreeInstance myTree = GetTreeInstance(index);
            return myTree.IsTrunk();
        }

        /// <summary>
        /// 是否是树桩
        /// </summary>
        public bool IsStub(int index)
        {
            MyTreeInstance myTree = GetTreeInstance(index);
            return myTree.IsStub();
        }

        /// <summary>
        /// 是否有树桩
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool HasStub(int index)
        {
            MyTreeInstance myTree = GetTreeInstance(index);
            return myTree.HasStub();
        }
        #endregion

        /// <summary>
        /// 改变树的血量
        /// </summary>
        public bool ChangeHp(int index, float hpChange)
        {
            // Only damage is applied: a zero or positive change returns false without touching the
            // tree, so ChangeHp(i, 5) does nothing.
            if (hpChange >= 0)
            {
                return false;
            }
            MyTreeInstance myTree = GetTreeInstance(index);
            if (myTree == null)
            {
                return false;
            }

            // The trunk state is taken before damage so the trunk-to-stub transition is seen
            // exactly once. The hit that empties the HP runs CutTree, and later hits on the stub
            // do not.
            bool preIsTrunk = myTree.IsTrunk();
            bool changed = myTree.ChangeHp(hpChange);

            //树血量低为0要砍掉
            bool isTrunk = myTree.IsTrunk();
            if (preIsTrunk && !isTrunk)
            {
                CutTree(index);
            }

            // Returns the tree's own result whether or not the cut happened.
            return changed;
        }

        /// <summary>
        /// 吓唬树
        /// </summary>
        /// <returns>是否掉落了物品</returns>
        private bool TryDropKickItem(TreeData data, Vector3 pos)
        {
            // Without a TreeData there is no drop id, so nothing drops.
            if (data == null)
            {
                return false;
            }

            // Drops come from the row's kickDropId at the given position, with disThrottle passed
            // as the distance argument.
            ItemDrop[] itemDrops = Module<ItemDropManager>.Self.DropItemListById(data.kickDropId,
                pos,
                -1,
                true,
                string.Empty,
                string.Empty,
                true,
                disThrottle,
                false);

            // Strips animation and particles from the returned drops.
            GameUtils.RemoveAnimAndPartical(itemDrops);

            // The kick succeeds if at least one non-null drop has a positive item count.
            foreach (ItemDrop itemDrop in itemDrops)
            {
                if (itemDrop != null && itemDrop.Item.Number > 0)
                {
                    return true;
                }
            }

            return false;
        }

        // A tree that cannot be kicked shows text 100521, the same value as
        // TextConst.TreeKickMaxCount. The kick count is only added when something actually
        // dropped, and AddKickCount's result is returned.
        public bool KickTree(int index)
        {
            MyTreeInstance myTree = GetTreeInstance(index);
            if (!myTree.CanKick())
            {
                TipsMgr.Instance.Send(TextMgr.GetStr(100521), TipsType.System, SystemTipType.warning);
                return false;
            }

            // Drops spawn 4 units above the tree's position.
            Vector3 dropPos = myTree.GetPos() + Vector3.up * 4f;
            if (!TryDropKickItem(myTree.GetTreeData(), dropPos))
            {
                return false;
            }

            return myTree.AddKickCount();
        }

        #region proxy管理
        /// <summary>
        /// 根据苹果换树型而定的prototype类型获得树的物体
        /// </summary>
        private GameObject GetTreePrefabByPrototypeIndex(int prototypeIndex)
        {
            // No bounds check; the index must be within treePrototypes.
            return treePrototypes[prototypeIndex];
        }

        /// <summary>
        /// 销毁代理对象
        /// </summary>
        private void DestroyProxy(GameObject treeTarget)
        {
            // A null proxy is ignored.
            if (treeTarget == null)
            {
                return;
            }

            // The proxy is the ShakeTree child made by CreateProxyTree, so destroying its parent
            // removes the whole InteractiveTree hierarchy.
            UnityEngine.Object.Destroy(treeTarget.transform.parent.gameObject);
        }

        private GameObject CreateProxyTree(Vector3 position, float rotation, float heightScale, float widthScale)
        {

            Vector3 pos = position;
            // 57.29578 is 180/π, which turns the radians in TreeGeometry into degrees; a rotation
            // of 1.5708 becomes about 90°.
            Vector3 rot = new Vector3(0, 57.29578f * rotation, 0);
            Vector3 scale = Vector3.one;
            scale.x = scale.z = widthScale;
            scale.y = heightScale;

            // The round trip through a quaternion normalises the angles into 0–360, so -90 becomes
            // 270.
            rot = Quaternion.Euler(rot.x, rot.y, rot.z).eulerAngles;

            // Builds an InteractiveTree under treeParent with an empty ShakeTree child; the child
            // is returned and acts as the proxy.
            GameObject newGo = new GameObject("InteractiveTree");

            GameUtils.AddToChild(treeParent, newGo);
            GameObject castGo = GameUtils.AddChild(newGo, "ShakeTree", false);
            // Position, rotation and scale are set after parenting, so they are relative to
            // treeParent.
            newGo.transform.localPosition = pos;
            newGo.transform.localEulerAngles = rot;
            newGo.transform.localScale = scale;

            // Runs before CreateProxy adds the model, so it applies to the two empty objects only.
            GameUtils.SetAllChildLayer(newGo.transform, 0);

            return castGo;
        }

        /// <summary>
        /// 创建树的代理
        /// </summary>
        private GameObject CreateProxy(MyTreeInstance myTree, string rootPile)
        {
            // Position, rotation and default scales come from the tree's geometry.
            TreeGeometry treeGeometry = myTree.GetTreeInstance();

            float widthScale = treeGeometry.widthScale;
            float heightScale = treeGeometry.heightScale;

            //如果制定了根物件，则修改box size信息
            if (!string.IsNullOrEmpty(rootPile))
            {
                // When a root model is used, the instance's own width and height scales replace
                // the geometry's.
                widthScale = myTree.GetWidthScale();
                heightScale = myTree.GetHeightScale();
            }

            //树的空心子物体
            GameObject targetObj = CreateProxyTree(treeGeometry.position,
                                                       treeGeometry.rotation,
                                                       heightScale,
                                                       widthScale);

            //树本体
            GameObject original = GetTreePrefabByPrototypeIndex(treeGeometry.prototypeIndex);

            //如果制定了根物件, 那么替换树模型
            if (!string.IsNullOrEmpty(rootPile))
            {
                // The model path is TreePath followed by rootPile; for example, a rootPile of
                // Stump01 loads Terrain/Tree/Model/Stump01.
                string path = TreePath + rootPile;
                original = Resources.Load<GameObject>(path);
            }

            // The model is added under ShakeTree, and ShakeTree is returned as the proxy.
            GameUtils.AddChild(targetObj, original, false);
            return targetObj;
        }

        private GameObject GetProxy(int index)
        {
            // Null for an invalid index or for a tree that has no proxy yet.
            MyTreeInstance myTree = GetTreeInstance(index);
            if (myTree == null)
            {
                return null;
            }
            return myTree.TreeProxy;
        }

        /// <summary>
        /// 创建树代理
        /// </summary>
        private void CreateProxy(int index)
        {
            // Builds a proxy whether or not one already exists; UpdateAllStub and SetFocusTree
            // check for an existing proxy before calling.
            MyTreeInstance myTree = GetTreeInstance(index);
            if (myTree == null)
            {
                return;
            }

            //创建代理
            GameObject proxy = null;

            //如果是树，不用指定根物件
            if (!IsStub(index))
            {
                // A standing tree uses its prototype model with the geometry scales.
                proxy = CreateProxy(myTree, string.Empty);
            }
            //树桩要根据树木类型情突使用指定根物件
            else
            {
                // A stub uses its row's rootPile model; the row is read through the module
                // singleton, which is this manager.
                TreeData treeData = Module<TreesManager>.Self.GetTreeDataByIndex(index);
                proxy = CreateProxy(myTree, treeData.rootPile);
            }

            //添加组件
            ITreeProxy[] itreeFrame = proxy.GetComponents<ITreeProxy>();
            for (int j = 0; j < itreeFrame.Length; j++)
            {
                itreeFrame[j].SetTreeIndex(index);
            }

            // Stored on the tree, where FocusTree, GetProxyCount and the recycling code read it.
            myTree.TreeProxy = proxy;
        }

        #endregion

        /// <summary>
        /// 新的一天来了，重长树木
        /// </summary>
        private void RegrowTrees()
        {
            //单位是天数
            int curDay = (int)(Module<TimeManager>.Self.DateTime - default(Fenbemex.GameDateTime)).TotalDays;

            // A tree regrows only if its trunk was cut, its CanRegrow flag is set, and more than
            // TreeFreshDate days have passed since the cut. Example: with TreeFreshDate 3 and a
            // cut on day 10, day 13 gives 3 and is skipped, while day 14 gives 4 and regrows.
            BeginUpdateToTreeRender();
            //遍历所有树
            for (int i = 0; i < originTrees.Length; i++)
            {
                //只有砍树能重长树木，树桩不能重长
                if (!originTrees[i].IsTrunkCuted())
                    continue;

                //领地限制，长树与否
                if (!originTrees[i].CanRegrow)
                    continue;

                //树的保鲜期
                if (curDay - originTrees[i].GetCutDay() <= OtherConfig.Self.TreeFreshDate)
                    continue;

                //销毁代理树桩
                if (originTrees[i].TreeProxy != null)
                {
                    // The stub proxy is removed before regrowing so the stub object does not
                    // remain next to the regrown tree.
                    DestroyProxy(originTrees[i].TreeProxy);
                    originTrees[i].TreeProxy = null;
                }

                originTrees[i].Regrow();
                // The regrown tree is pushed to the renderer in the same batch.
                UpdateToTreeRender(i);
            }
            EndUpdateToTreeRender();
        }

        private void ResetTreeKick()
        {
            // Clears the kick count of every tree each morning.
            Debug.Log("ResetTreeKick");
            for (int i = 0; i < originTrees.Length; i++)
            {
                originTrees[i].ResetTreeKick();
            }
        }

        /// <summary>
        /// 将砍掉的树根替换为根物件
        /// </summary>
        public void ReplaceToRoot(int index)
        {
            //清除树桩代理引用
            for (int i = 0; i < originTrees.Length; i++)
            {
                // Only the reference at index is cleared and the old object is not destroyed here;
                // CreateProxy then builds a new proxy, using the rootPile model for a stub.
                if (index == i)
                {
                    originTrees[i].TreeProxy = null;
                }
            }
            CreateProxy(index);
        }

        #region 焦点树管理
        /// <summary>
        /// 设置焦点树
        /// </summary>
        private void SetFocusTree(int index)
        {
            // Focusing on the same index again does nothing.
            if (focusTreeIndex == index)
                return;

            // Stored even when the index is -1; the previous tree's proxy is left in place.
            focusTreeIndex = index;

            //处理新的focusTree
            if (index >= 0 && index < originTrees.Length)
            {
                // A proxy is built lazily the first time a tree gains focus, and the renderer is
                // then updated for that tree.
                if (GetProxy(index) == null)
                {
                    CreateProxy(index);
                    BeginUpdateToTreeRender();
                    UpdateToTreeRender(focusTreeIndex);
                    EndUpdateToTreeRender();
                }
            }
        }
        
        /// <summary>
        /// 更新最近的树
        /// </summary>
        public void TickTrees(Vector3 pos)
        {
            // The search starts at sqrDisThrottle, so only trees nearer than that scaled distance
            // qualify; with none in range the focus becomes -1.
            float preSqrDis = sqrDisThrottle;
            int minSqrDisIndex = -1;
            for (int i = 0; i < originTrees.Length; i++)
            {
                if (originTrees[i].Forbidden)
                    continue;

                if (!originTrees[i].CanChop() && !originTrees[i].CanKick())
                    continue;

                if (originTrees[i].IsDeleted())
                    continue;

                float scale = originTrees[i].GetWidthScale();
                // Dividing by width scale lets wider trees be reached from further away. Example:
                // at a real distance of 6 with scale 2, the scaled squared distance is 9, which is
                // under 12.25; with scale 1 it would be 36.
                float sqrDis = ((pos - originTrees[i].GetPos()) / scale).sqrMagnitude;

                // The strict comparison means that on a tie the lower index keeps the focus.
                if (sqrDis < preSqrDis)
                {
                    preSqrDis = sqrDis;
                    minSqrDisIndex = i;
                }
            }

            SetFocusTree(minSqrDisIndex);
        }
        #endregion

        public string GetPrototypeName()
        {
            // An empty style or "None" gives the season name alone; otherwise the style and season
            // are joined with an underscore, so style Red gives Red_ followed by the season phase
            // name.
            if (string.IsNullOrEmpty(prototypeStyle) || prototypeStyle == "None")
                return SeasonStr;
            return prototypeStyle + "_" + SeasonStr;
        }

        public void SetPrototypeStyle(string style)
        {
            prototypeStyle = style;
        }

        /// <summary>
        /// 加载区域，农田树木不会重长
        /// </summary>
        public void LoadNoRegrowArea(int farmLevel)
        {
            // Does nothing before trees exist. Loads the prefab "Tree_Area_LV" followed by the
            // level, so level 2 loads Tree_Area_LV2.
            if (originTrees == null)
                return;

            string preFabName = "Tree_Area_LV" + farmLevel;
            GameObject loader = Resources.Load<GameObject>(preFabName);
            // The prefab is instantiated under TransRoot so its colliders sit at real positions;
            // AddChild's return is the instance that is later destroyed.
            loader = GameUtils.AddChild(TransRoot.self.gameObject, loader);

            Collider[] colliders = loader.transform.GetComponentsInChildren<Collider>();
            // With no colliders, the instance is discarded and every CanRegrow flag keeps its
            // previous value.
            if (colliders == null || colliders.Length == 0)
            {
                UnityEngine.Object.Destroy(loader);
                Resources.UnloadUnusedAssets();
                return;
            }

            for (int i = 0; i < originTrees.Length; i++)
            {
                // Each tree is reset to regrowable first, so a new area does not keep flags from
                // an earlier one.
                originTrees[i].CanRegrow = true;
                Vector3 pos = originTrees[i].GetPos();

                for (int j = 0; j < colliders.Length; j++)
                {
                    if (CheckInsideCollider(colliders[j], pos))
                    {
                        originTrees[i].CanRegrow = false;
                        break;
                    }
                }
            }

            // The temporary instance is destroyed and unused assets are unloaded once all flags
            // are set.
            UnityEngine.Object.Destroy(loader);
            Resources.UnloadUnusedAssets();
        }

        private void LoadForbiddenArea()
        {
            //载入别墅区域
            GameObject loader = Resources.Load<GameObject>("Tree_Area_Protect");
            // Same instantiate, test and destroy pattern as LoadNoRegrowArea, using a fixed prefab
            // and setting Forbidden, which TickTrees skips.
            loader = GameUtils.AddChild(TransRoot.self.gameObject, loader);

            Collider[] colliders = loader.transform.GetComponentsInChildren<Collider>();
            if (colliders == null || colliders.Length == 0)
            {
                UnityEngine.Object.Destroy(loader);
                Resources.UnloadUnusedAssets();
                return;
            }
            //判断树木碰撞
            for (int i = 0; i < originTrees.Length; i++)
            {
                // Each tree is cleared first, then marked if it lies inside any collider.
                originTrees[i].Forbidden = false;
                Vector3 pos = originTrees[i].GetPos();

                for (int j = 0; j < colliders.Length; j++)
                {
                    if (CheckInsideCollider(colliders[j], pos))
                    {
                        originTrees[i].Forbidden = true;
                        break;
                    }
                }
            }

            UnityEngine.Object.Destroy(loader);
            Resources.UnloadUnusedAssets();
        }

        private bool CheckInsideCollider(Collider collider, Vector3 point)
        {
            if (collider == null)
                return false;

            // ClosestPoint returns the point itself when the point is inside the collider.
            // Anything within 0.05 counts as inside, so a point 0.03 outside the surface is
            // treated as inside.
            return (Vector3.Distance(collider.ClosestPoint(point), point) < 0.05f);
        }

        public void ToggleProxy(bool active)
        {
            // Shows or hides every proxy at once through their common parent.
            treeParent.gameObject.SetActive(active);
        }

        /// <summary>
        /// 清除地图上的代理对象
        /// </summary>
        public void RecycleAllProxy(bool keepStub = false)
        {
            BeginUpdateToTreeRender();
            for (int i = 0; i < originTrees.Length; i++)
            {
                if (originTrees[i].TreeProxy != null)
                {
                    // With keepStub false every proxy is removed; with keepStub true only proxies
                    // of standing trees are removed, and the renderer is updated for each removed
                    // index.
                    if (IsTrunk(i) || !keepStub)
                    {
                        DestroyProxy(originTrees[i].TreeProxy);
                        originTrees[i].TreeProxy = null;
                        UpdateToTreeRender(i);
                    }
                }
            }
            EndUpdateToTreeRender();
            // Finally clears whatever objects remain under treeParent.
            GameUtils.ClearChildren(treeParent);
        }
    }

}
