using System.Collections.Generic;
using Cyrivan;
using Cyrivan.Missions;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using UnityEngine;

namespace RensaTia
{
    /// <summary>
    /// An object of a scene that scripts and missions address by (type, id): whether the player
    /// may use it, its mission indicator and hover icons, and what using it does. Its state lives
    /// in a SceneItemData record that SceneItemManager saves, so the item can be rebuilt. One
    /// placed in a scene registers itself at Start; one the manager creates is registered by it.
    /// Using it tells the manager (and so the missions); with DoActionDirectly the item's action
    /// then runs, and DoItemAction runs the item's own action (DoSceneItemAction) only with
    /// DoSelfActionDirectly.
    /// </summary>
    public class SceneItem : MonoBehaviour
    {
        public SceneItemType m_type;
        public int m_id;
        public string m_name = string.Empty;
        public string m_extra = string.Empty;

        [SerializeField]
        private bool m_canInteract = true;
        [SerializeField]
        private bool m_doActionDirectly = true;
        [SerializeField]
        private bool m_doSelfActionDirectly = true;
        [SerializeField]
        private bool m_enableIndicator;
        [SerializeField]
        private MissionIconType m_iconType = MissionIconType.MainRunning;
        [SerializeField]
        private int m_storeId = -1;

        private List<IconStack> m_iconStackList;
        private string m_prefabPath = string.Empty;
        private string m_sceneName;
        private bool m_interactTempLock;

        public SceneItemData data;
        protected PlayerTargetBase m_playerTargetBase;

        public int ID { get { return m_id; } }

        public SceneItemType Type { get { return m_type; } set { m_type = value; } }

        public string PrefabPath { get { return m_prefabPath; } set { m_prefabPath = value; } }

        /// <summary>
        /// Scene, position and rotation set here reach the record too, as the other settings do,
        /// so a moved item (SceneItemManager.SetPosRot) is saved where it now is.
        /// </summary>
        public string SceneName
        {
            get { return m_sceneName; }
            set
            {
                m_sceneName = value;
                if (data != null)
                {
                    data.m_sceneName = value;
                }
            }
        }

        public string ExtraParams { get { return m_extra; } set { m_extra = value; } }

        public Vector3 Pos
        {
            get { return transform.position; }
            set
            {
                transform.position = value;
                if (data != null)
                {
                    data.m_pos = value;
                }
            }
        }

        public Vector3 Rot
        {
            get { return transform.eulerAngles; }
            set
            {
                transform.eulerAngles = value;
                if (data != null)
                {
                    data.m_rot = value;
                }
            }
        }

        public bool CanInteract { get { return m_canInteract; } }

        public bool DoActionDirectly { get { return m_doActionDirectly; } }

        public bool DoSelfActionDirectly { get { return m_doSelfActionDirectly; } }

        public bool EnableIndicator { get { return m_enableIndicator; } }

        public MissionIconType IconType { get { return m_iconType; } }

        public List<IconStack> IconStackList { get { return m_iconStackList; } }

        public int StoreId { get { return m_storeId; } }

        /// <summary>
        /// A lock that scripts and NPCs hold for a while: the item can't be used meanwhile.
        /// </summary>
        public bool InteractTempLock
        {
            get { return m_interactTempLock; }
            set
            {
                m_interactTempLock = value;
                UpdateTargetEnable();
            }
        }

        public PlayerTargetMultiAction PlayerTargetMulti
        {
            get { return m_playerTargetBase as PlayerTargetMultiAction; }
        }

        public virtual void Awake()
        {
            m_playerTargetBase = GetComponentInChildren<PlayerTargetBase>();
            PlayerTarget target = m_playerTargetBase as PlayerTarget;
            if (target != null)
            {
                target.eventor += OnInteract;
            }
            UpdateTargetEnable();
        }

        protected virtual void Start()
        {
            if (Module<SceneItemManager>.Self != null)
            {
                if (string.IsNullOrEmpty(m_sceneName))
                {
                    m_sceneName = Module<ScenarioModule>.Self.CurrentScenarioName;
                }
                Module<SceneItemManager>.Self.Register(this, m_sceneName);
            }
        }

        public virtual void OnDestroy()
        {
            PlayerTarget target = m_playerTargetBase as PlayerTarget;
            if (target != null)
            {
                target.eventor -= OnInteract;
            }
            if (Module<SceneItemManager>.Self != null)
            {
                Module<SceneItemManager>.Self.UnRegister(this);
            }
        }

        public void SetId(int id)
        {
            m_id = id;
        }

        public Vector3 GetPos()
        {
            return transform.position;
        }

        /// <summary>
        /// Bus stops and transfer targets take the player elsewhere from the map.
        /// </summary>
        public bool CanTransfer()
        {
            return m_type == SceneItemType.BusStop || m_type == SceneItemType.TransferTarget;
        }

        public MissionIconType GetMissionIcon()
        {
            return m_iconType;
        }

        public virtual void InitFromData(SceneItemData data)
        {
            this.data = data;
            m_id = data.m_id;
            m_type = data.m_type;
            m_name = data.m_name;
            m_prefabPath = data.m_prefabPath;
            transform.position = data.m_pos;
            transform.eulerAngles = data.m_rot;
            m_sceneName = data.m_sceneName;
            m_doActionDirectly = data.m_doActionDirectly;
            m_doSelfActionDirectly = data.m_doSelfActionDirectly;
            m_enableIndicator = data.m_EnableIndicator;
            m_iconType = data.m_IconType;
            m_iconStackList = data.m_IconStackList;
            m_storeId = data.m_storeId;
            m_extra = data.m_extra;
            SetInteract(data.m_canInteract);
        }

        public virtual SceneItemData GenData()
        {
            data = new SceneItemData();
            data.InitBaseData(this);
            return data;
        }

        public void SetInteract(bool interact)
        {
            m_canInteract = interact;
            if (data != null)
            {
                data.m_canInteract = interact;
            }
            UpdateTargetEnable();
        }

        private void UpdateTargetEnable()
        {
            if (m_playerTargetBase != null)
            {
                m_playerTargetBase.SetTargetEnable(m_canInteract && !m_interactTempLock);
            }
        }

        public void ShowIndicator(bool show)
        {
            m_enableIndicator = show;
            if (data != null)
            {
                data.m_EnableIndicator = show;
            }
        }

        public void SetIndicator(MissionIconType iconType)
        {
            m_iconType = iconType;
            if (data != null)
            {
                data.m_IconType = iconType;
            }
        }

        public void SetDoActionDirectly(bool doIt)
        {
            m_doActionDirectly = doIt;
            if (data != null)
            {
                data.m_doActionDirectly = doIt;
            }
        }

        public void SetDoSelfActionDirectly(bool doIt)
        {
            m_doSelfActionDirectly = doIt;
            if (data != null)
            {
                data.m_doSelfActionDirectly = doIt;
            }
        }

        /// <summary>
        /// The record keeps the list; the item shows the record's.
        /// </summary>
        public void AddOrRemoveIconStack(int addOrRemove, int hoverInfoType, int infoId)
        {
            if (data == null)
            {
                GenData();
            }
            data.AddOrRemoveIconStack(addOrRemove, hoverInfoType, infoId);
            m_iconStackList = data.m_IconStackList;
        }

        public void ClearIconStack()
        {
            if (data != null)
            {
                data.ClearIconStack();
            }
            m_iconStackList = null;
        }

        protected void SetPlayerTargetDescription(int textId)
        {
            PlayerTarget target = m_playerTargetBase as PlayerTarget;
            if (target != null)
            {
                target.SetDescId(textId);
            }
        }

        /// <summary>
        /// The player used the item.
        /// </summary>
        public virtual void OnInteract(PlayerTarget.TriggerEventArg args)
        {
            Module<SceneItemManager>.Self.InteractItem(m_type, m_id);
            if (m_doActionDirectly)
            {
                DoItemAction();
            }
        }

        public void DoItemAction()
        {
            if (m_doSelfActionDirectly)
            {
                DoSceneItemAction();
            }
        }

        /// <summary>
        /// What this kind of item does when used; a plain item does nothing more.
        /// </summary>
        public virtual void DoSceneItemAction()
        {
        }
    }
}
