/*
 * Base map UI that turns MapMgr entries into pooled icon objects placed on a map image. OnEnable
 * builds one MapIconData per entry and subscribes to MapMgr add and remove events. OnDisable
 * destroys the icon objects and unsubscribes. FreshMapIcon reads each entry's current icon and
 * passes it to FreshMapIconCondition, which subclasses override to call ShowIcon, SetIcon or
 * HideIcon. Before any world position is converted, a subclass must set gameMap, mapSize_x,
 * mapSize_z and deltaCenter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Cyrivan.MapNs;
using UnityEngine.SceneManagement;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;


namespace Cyrivan.UISystemNs
{
    public class MapViewer : MonoBehaviour
    {

        #region[Components]

        /// <summary>
        /// These are the world extents shown across the map image. A value of zero makes the
        /// matching axis convert to 0.
        /// </summary>
        protected float mapSize_x;
        protected float mapSize_z;
        /// <summary>
        /// Holds the world point that maps to the image's lower-left edge. It is subtracted before
        /// scaling in ConvertGamePosToGameMap.
        /// </summary>
        protected Vector3 deltaCenter;
        protected Image gameMap;
        /// <summary>
        /// gameMap is not serialized, so it stays null until a subclass assigns it; MiniMapViewer
        /// copies curMap into it.
        /// </summary>
        [SerializeField]
        protected Image curMap;

        /// <summary>
        /// There is no local storage behind this property: it reads straight through to the
        /// MapIconAsset in set.
        /// </summary>
        [SerializeField]
        protected List<IconSprite> iconSpriteList
        {
            get
            {
                return set.iconSpriteList;
            }
        }

        [SerializeField]
        protected GameObject iconPrefab;
        [SerializeField]
        protected GameObject missionIconPrefabs;
        [SerializeField]
        protected MapIconAsset set;

        [SerializeField]
        protected List<LayerObject> iconLayers;
        [SerializeField]
        protected GameObject defaultRoot;
        [SerializeField]
        protected Image playerIcon;
        [SerializeField]
        protected List<MapIconData> listIconPrefabs;

        /// <summary>
        /// Icon objects are popped from this pool in ShowIcon and pushed back in HideIcon.
        /// </summary>
        private ObjPool iconPrefabsStack;

        protected MapMgr Idmngr { get { return Singleton<MapMgr>.Instance; } }

        protected float MapSizeToSpriteRectScale
        {
            get
            {
                // This is the displayed width over the sprite's pixel width. A 512-wide rect
                // showing a 256-pixel sprite gives 2.
                return gameMap.rectTransform.sizeDelta.x / gameMap.sprite.rect.width;
            }
        }
        protected Transform playTrans
        {
            get
            {
                // When there is no actor, the viewer's own transform is used, so position reads
                // still have a transform to use.
                if (Player.Self.actor != null)
                {
                    return Player.Self.actor.transform;
                }
                else
                {
                    return transform;
                }
            }
        }
        /// <summary>
        /// When true, SetIcon treats scenario "Main" as the current scenario.
        /// </summary>
        protected virtual bool ForceMainMap { get { return false; } }
        #endregion

        #region[Functions]
        protected virtual void Awake()
        {
            // Unity runs Awake before OnEnable, so the pool exists before any icon is shown.
            iconPrefabsStack = new ObjPool();
            iconPrefabsStack.InitWitchPrefab(iconPrefab, missionIconPrefabs, 10, 5);
        }

        protected virtual void Start()
        {
            
        }

        protected virtual void OnEnable()
        {
            // The list is rebuilt on every enable. Icon objects start null and are created lazily
            // by ShowIcon.
            listIconPrefabs = new List<MapIconData>();
            for (int a = 0; a < Idmngr.count; a++)
            {
                IMap curImap = Idmngr.Get(a);
                MapIconData temp = new MapIconData();
                temp.imap = curImap;
                listIconPrefabs.Add(temp);
            }
            Singleton<MapMgr>.Instance.eventor += IconListChange;
        }

        protected virtual void OnDisable()
        {
            for (int i =0; i< listIconPrefabs.Count;i++)
            {
                // These objects are destroyed here rather than returned to the pool.
                Destroy(listIconPrefabs[i].iconObject);
            }
            Singleton<MapMgr>.Instance.eventor -= IconListChange;
        }

        /// <summary>
        /// An add appends data with no object yet. A remove returns every matching entry's icon to
        /// the pool, scanning backward so RemoveAt does not skip the next element.
        /// </summary>
        void IconListChange(MapMgr.Arg arg)
        {
            if (arg.isAdd)
            {
                MapIconData temp = new MapIconData();
                temp.imap = arg.iMap;
                listIconPrefabs.Add(temp);
            }
            if (!arg.isAdd)
            {
                for (int i = listIconPrefabs.Count - 1; i >= 0; i--)
                {
                    if (listIconPrefabs[i].imap == arg.iMap)
                    {
                        HideIcon(listIconPrefabs[i]);
                        listIconPrefabs.RemoveAt(i);
                    }
                }
            }
        }
        /// <summary>
        /// Refreshes every entry in a single call.
        /// </summary>
        protected void FreshMapIcon()
        {
            for (int i = 0; i < listIconPrefabs.Count; i++)
            {
                MapIconData ido = listIconPrefabs[i];
                MapIcon curIcon = ido.imap.GetIcon();
                FreshMapIconCondition(ido, curIcon);
            }
        }

        protected virtual void FreshMapIconCondition(MapIconData iconData, MapIcon icon)
        {
            //shoud be override
        }
        protected void ShowIcon(MapIconData iconData, GameObject parent, MapIcon icon)
        {
            // An object is only taken from the pool when there is none. An existing object keeps
            // its current parent.
            if (iconData.iconObject == null)
            {
                iconData.iconObject = iconPrefabsStack.Pop();
                GameUtils.AddToChild(parent, iconData.iconObject, true, true);
                iconData.iconObject.GetComponent<RectTransform>().localScale = Vector3.one;


                // First sibling draws beneath later siblings in UI, so NPC, partner and player
                // markers sit under other icons in the same parent.
                if(icon==MapIcon.NPC|| icon == MapIcon.PARTNER||icon==MapIcon.PLAYER)
                iconData.iconObject.transform.SetAsFirstSibling();
            }
        }

        protected virtual void SetIconText(TMPro.TextMeshProUGUI iconText, IMap imap)
        {
            iconText.text = imap.GetDisplayInfo();
        }
        protected virtual float GetScale(MapIcon icon)
        {
            return 1f;
        }
        protected void SetIcon(MapIconData iconData, MapIcon icon)
        {
            GameObject iconObject = iconData.iconObject;
            Image image = iconObject.GetComponent<Image>();
            
            // The sprite or prefab is rebuilt only when the icon type changes. HideIcon sets
            // curIcon to MAX, which forces a rebuild on reuse.
            if (iconData.curIcon != icon)
            {
                iconData.curIcon = icon;
                // In prefab mode the object's own Image is disabled and sized to the child
                // prefab's rect. Sprite mode clears children and calls SetNativeSize only when the
                // sprite actually changes.
                if (GetIconusePrefab(icon))
                {
                    GameUtils.ClearChildren(iconObject);
                    image.enabled = false;
                    var prefab = GameUtils.AddChild(iconObject, GetIconPrefab(icon), false);
                    var rect = (prefab.transform as RectTransform).rect;
                    image.rectTransform.sizeDelta = rect.size;
                }
                else
                {
                    GameUtils.ClearChildren(iconObject);
                    image.enabled = true;
                    if (image.sprite != GetIconSprite(icon))
                    {
                        image.sprite = GetIconSprite(icon);
                        image.SetNativeSize();
                    }
                }
            }
            // The text is refreshed on every call, even when the icon is unchanged.
            TMPro.TextMeshProUGUI text = iconObject.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            if (text != null)
            {
                SetIconText(text, iconData.imap);
            }

            // Rotation and scale are reset on every call, so any caller that rotates the icon must
            // do it after SetIcon.
            image.rectTransform.localEulerAngles = new Vector3(0f, 0f, 0f);
            float scale = GetScale(icon);
            image.rectTransform.localScale = Vector3.one * scale;

            // Three cases apply. An entry with no scenario, or in the current scenario ("Main"
            // under ForceMainMap), is placed at its own position at full alpha. In a main scene,
            // or when forced, an entry from another scenario sits at that scene's world-map point
            // at alpha 0.75. Otherwise it is hidden. Icon objects need a CanvasGroup.
            if (iconData.imap.GetScenarioName() == null || (ForceMainMap ? iconData.imap.GetScenarioName() == "Main" : Module<ScenarioModule>.Self.CurrentScenarioName == iconData.imap.GetScenarioName()))
            {
                image.rectTransform.localPosition = ConvertGamePosToGameMap(iconData.imap.GetPos());                

                iconObject.GetComponent<CanvasGroup>().alpha = 1;
                iconObject.SetActive(true);
            }
            else if (Module<ScenarioModule>.Self.CurSceneCfg.isMainScene || ForceMainMap)
            {
                // If no config matches the scenario name, the error is logged and the icon hidden.
                GameConfigNs.SceneConfig scene = Module<GameConfigModule>.Self.GameConfig.GetScene(iconData.imap.GetScenarioName());

                if (scene != null)
                {
                    Vector3 pos = GetOtherScenePos(scene);

                    image.rectTransform.localPosition = ConvertGamePosToGameMap(pos);

                    iconObject.GetComponent<CanvasGroup>().alpha = 0.75f;
                    iconObject.SetActive(true);
                }
                else
                {
                    Debug.LogError(iconData.imap + " Scene Not Found" + iconData.imap.GetScenarioName());
                    iconObject.SetActive(false);
                }

            }
            else
            {
                iconObject.SetActive(false);
            }
        }

        /// <summary>
        /// Get Portal In Or One Of Portal Out Position
        /// </summary>
        protected Vector3 GetOtherScenePos(GameConfigNs.SceneConfig scene)
        {
            Vector3 pos;
            // An all-zero posInWorldMap counts as unset. The fallback is the first PortalOut
            // position, or the origin when there are no portals.
            if (Mathf.Abs(scene.posInWorldMap.x) < float.Epsilon
                && Mathf.Abs(scene.posInWorldMap.y) < float.Epsilon
                && Mathf.Abs(scene.posInWorldMap.z) < float.Epsilon)
            {
                if (scene.PortalOut.Count != 0)
                {
                    pos = scene.PortalOut[0].pos;
                }
                else
                {
                    pos = Vector3.zero;
                }
            }
            else
            {
                pos = scene.posInWorldMap;
            }

            return pos;
        }

        protected void HideIcon(MapIconData iconData)
        {

            // Setting MAX makes the next SetIcon rebuild the visuals.
            iconData.curIcon = MapIcon.MAX;
            if (iconData.iconObject != null)
            {
                // Children, any BoxCollider2D and the sprite are removed before the object goes
                // back to the pool, so the next user gets a bare object.
                UIUtils.ClearChildren(iconData.iconObject);
                if (iconData.iconObject.GetComponent<BoxCollider2D>() != null)
                {
                    Destroy(iconData.iconObject.GetComponent<BoxCollider2D>());
                }
                iconData.iconObject.GetComponent<Image>().sprite = null;
                iconPrefabsStack.Push(iconData.iconObject);
                iconData.iconObject = null;
            }
        }

        private float GameConvertXaxis(float x)
        {
            if (mapSize_x == 0)
                return 0;
            // With sizeDelta.x 400 and mapSize_x 200 the rate is 2. With pivot 0.5, x = 50 becomes
            // 100 - 200 = -100, i.e. 100 units left of the pivot.
            float rate = gameMap.rectTransform.sizeDelta.x / mapSize_x;
            return x * rate - gameMap.rectTransform.pivot.x * gameMap.rectTransform.sizeDelta.x;
        }

        private float GameConvertZaxis(float z)
        {
            if (mapSize_z == 0)
                return 0;
            float rate = gameMap.rectTransform.sizeDelta.y / mapSize_z;
            return z * rate - gameMap.rectTransform.pivot.y * gameMap.rectTransform.sizeDelta.y;
        }

        protected Vector3 ConvertGamePosToGameMap(Vector3 vec3)
        {
            // World z becomes map y and world y is dropped.
            return new Vector3(GameConvertXaxis(vec3.x-deltaCenter.x), GameConvertZaxis(vec3.z-deltaCenter.z), 0);
        }

        /// <summary>
        /// The first matching entry wins; null means the icon has no sprite.
        /// </summary>
        protected Sprite GetIconSprite(MapIcon Icon)
        {
            for (int i = 0; i < iconSpriteList.Count; i++)
            {
                if (iconSpriteList[i].icon == Icon)
                {
                    return iconSpriteList[i].sprite;
                }
            }
            return null;
        }
        protected GameObject GetIconPrefab(MapIcon Icon)
        {
            for (int i = 0; i < iconSpriteList.Count; i++)
            {
                if (iconSpriteList[i].icon == Icon)
                {
                    return iconSpriteList[i].prefab;
                }
            }
            return null;
        }
        /// <summary>
        /// An icon with no entry defaults to sprite mode.
        /// </summary>
        protected bool GetIconusePrefab(MapIcon Icon)
        {
            for (int i = 0; i < iconSpriteList.Count; i++)
            {
                if (iconSpriteList[i].icon == Icon)
                {
                    return iconSpriteList[i].usePrefab;
                }
            }
            return false;
        }

        protected IconLayer GetIconSpriteLayer(MapIcon Icon)
        {
            for (int i = 0; i < iconSpriteList.Count; i++)
            {
                if (iconSpriteList[i].icon == Icon)
                {
                    return iconSpriteList[i].layer;
                }
            }
            return IconLayer.Normal;
        }

        /// <summary>
        /// If no layer entry matches, the icon goes under defaultRoot.
        /// </summary>
        protected GameObject GetIconLayerParent(IconLayer layer)
        {
            for (int i = 0; i < iconLayers.Count; i++)
            {
                if (layer == iconLayers[i].layer)
                {
                    return iconLayers[i].root;
                }
            }
            return defaultRoot;
        }
        #endregion
    }
}
