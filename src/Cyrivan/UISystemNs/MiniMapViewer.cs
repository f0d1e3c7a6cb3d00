/*
 * Minimap that moves the map image under a centred player point. After the first scenario load it
 * sets up the map, registers the current mark and sets loadingComplete. It then hands later loads
 * to OnRoomChange. Each Update refreshes about a fifth of the icons and recentres the map. Icons
 * near the player are drawn in place, far mission-type icons become guide arrows at a fixed
 * radius, and the rest are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Cyrivan.MapNs;
using System.Collections.Generic;
using Cyrivan.ScenarioNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.UISystemNs
{    
    public class MiniMapViewer : MapViewer
    {
		#region [Component]

		[SerializeField]
		private GameObject manualMapObj;				
		/// <summary>
		/// This radius, in minimap units, decides which icons are drawn in place. It is also how
		/// far guide arrows sit from the player.
		/// </summary>
		[SerializeField]
		private float distance = 110f;
		[SerializeField]
        private MapInfiniteBackground infiBg;
		[SerializeField]
        Image miniMapImage;

        /// <summary>
        /// A snapshot of listIconPrefabs taken at the start of each staggered pass. Adds and
        /// removes during the pass therefore do not shift indices.
        /// </summary>
        List<MapIconData> curLoopListIcon;
        bool freshLoopStarted = false;
        int loopCount = 0;
        int loopIndex = 0;

        private bool loadingComplete;

        public IMapDetail mapDetail;
        #endregion

        #region [Method]
        /// <summary>
        /// The scene's scale factor from config. It multiplies both the map image size and world
        /// distances in the range check.
        /// </summary>
        int miniSIzeMulti=1;

        protected override void Awake()
        {
            base.Awake();
            curLoopListIcon = new List<MapIconData>();
			infiBg.Init();
        }
        protected override void Start()
        {
            base.Start();
            // EndLoad removes itself, so only the first load goes through it and later loads go to
            // OnRoomChange.
            Module<ScenarioModule>.Self.EndLoadEventor += EndLoad;        
        }
        void FreshMapInfo()
        {
            if (mapDetail != null)
            {
                if (mapDetail.Enable)
                {

                    UIStateComm.Instance.mapInfo.GetComponent<MapInfo>().SetMapInfoWithDetail(mapDetail.GetDetail());

                }
                else
                {
                    UIStateComm.Instance.mapInfo.GetComponent<MapInfo>().SetMapInfoWithDetail(null);
                }
            }
            else
            {
                UIStateComm.Instance.mapInfo.GetComponent<MapInfo>().SetMapInfoWithDetail(null);
            }
        }

		public void EndLoad(ScenarioModule.Arg arg)
		{
			// OnRoomChange is added during this event's own invocation. A C# multicast delegate
			// invokes a fixed list, so it does not also run for this load.
			Module<ScenarioModule>.Self.EndLoadEventor += OnRoomChange;
			SetMap (arg.toScenarioName, true);
            gameMap.gameObject.SetActive(true);
            // Registering the mark with MapMgr raises its add event, and an enabled viewer picks
            // it up through IconListChange.
            MarkIcon init = Module<MapModule>.Self.curMark;
            if (init != null)
            {
                Idmngr.Add(init);
            }
            Module<ScenarioModule>.Self.EndLoadEventor -= EndLoad;
            loadingComplete = true;
        }

        //MissionGuide have a center point, use this to Rotate and Locate
        void MissionGuidePosAndRotation(GameObject iconObject,Vector3 pos, MapIcon mapIcon)
        {
            // Vector2.Angle is unsigned (0 to 180), so the sign of x picks the mirror. A target to
            // the right, (1,0), gives 90 and becomes z = 270, turning an up-facing sprite
            // clockwise toward it.
            Vector3 playMapPos = GetPlayerMapPos();
            Vector3 localPosInMap = ConvertGamePosToGameMap(pos) - playMapPos;
          

            Image imageRT = iconObject.GetComponent<Image>();
            imageRT.sprite =GetIconSprite(mapIcon);
            imageRT.rectTransform.localEulerAngles = (localPosInMap.x>0)? new Vector3(0, 0, 360 - Vector2.Angle(new Vector2(0, 1), new Vector2(localPosInMap.x, localPosInMap.y))) : new Vector3(0, 0, Vector2.Angle(new Vector2(0, 1), new Vector2(localPosInMap.x, localPosInMap.y)));
            // MoveTowards caps the arrow at distance units from the player along the line to the
            // target.
            localPosInMap = Vector3.MoveTowards(playMapPos, ConvertGamePosToGameMap(pos), distance);

            // The point is converted from gameMap local space through world space into this
            // viewer's local space, which is the guide's parent.
            localPosInMap = gameMap.rectTransform.TransformPoint(localPosInMap);
            imageRT.rectTransform.localPosition = this.transform.InverseTransformPoint(localPosInMap);
        }

        void IconPosInsideBuilding(MapIconData iconData, Vector3 pos)
        {
            gameMap.rectTransform.localPosition= new Vector3(0,0,0);
            Vector3 deltaPos = pos - playTrans.localPosition;
            iconData.iconObject.GetComponent<RectTransform>().localPosition = playerIcon.rectTransform.localPosition;
            iconData.iconObject.GetComponent<RectTransform>().localPosition =
                new Vector3(deltaPos.x * 12 + playerIcon.rectTransform.localPosition.x, deltaPos.z * 12 + playerIcon.rectTransform.localPosition.z, 0);
        }
        void PlayerPosInMiniMap()
        {
            Vector3 playerMapPos = GetPlayerMapPos();
            Vector3 pos1 = new Vector3(playerMapPos.x, playerMapPos.y, 0);
            
            // Moving the map by the player's negated map position puts the player's point at the
            // parent's origin.
            gameMap.rectTransform.localPosition = -pos1;
			infiBg.SetDisplay(gameMap.rectTransform.localPosition);
            // Unity yaw turns clockwise seen from above, while UI z turns counterclockwise, hence
            // the minus.
            playerIcon.rectTransform.eulerAngles = new Vector3(0f, 0f, -playTrans.eulerAngles.y);
        }

        protected override void FreshMapIconCondition(MapIconData iconData, MapIcon icon)
        {
            // MAX means the entry currently has no icon.
            if (icon == MapIcon.MAX)
            {
                HideIcon(iconData);
            }
            else
            {
                // If the scene config is not found, pos stays at (-1000,-1000,-1000).
                Vector3 pos = new Vector3(-1000, -1000, -1000);
                if (iconData.imap.GetScenarioName() == null || Module<ScenarioModule>.Self.CurrentScenarioName == iconData.imap.GetScenarioName())
                {
                    pos = iconData.imap.GetPos();
                }
                else
                {
                    GameConfigNs.SceneConfig scene = Module<GameConfigModule>.Self.GameConfig.GetScene(iconData.imap.GetScenarioName());

                    if (scene != null)
                    {
                        pos = GetOtherScenePos(scene);
                    }
                    else
                    {
                        Debug.LogError(iconData.imap + "Scene Not Found:" + iconData.imap.GetScenarioName());
                    }
                }

                // Distance is measured on the XZ plane and scaled before comparison. With
                // multiplier 2 and distance 110, an icon 50 units away (100) is drawn in place; at
                // 60 units (120) it is not. TextOnly is always drawn in place.
                float distToPlayer = Vector2.Distance(new Vector2(pos.x, pos.z), new Vector2(playTrans.localPosition.x, playTrans.localPosition.z));
                if (distToPlayer*miniSIzeMulti < distance || icon == MapIcon.TextOnly)
                {
                    CheckIconObject(iconData, GetIconLayerParent(GetIconSpriteLayer(icon)), icon);
                    SetIconRectTrans(iconData, icon);

                }
                else if (icon != MapIcon.BranchGetable && icon < MapIcon.BRANHPOINT || icon == MapIcon.MISSIONAREA || icon == MapIcon.MARKICON)
                {
                    // This branch covers icons below BRANHPOINT other than BranchGetable, plus
                    // MISSIONAREA and MARKICON, since && binds tighter than ||. These are parented
                    // to the viewer itself to match the space used in MissionGuidePosAndRotation.
                    CheckIconObject(iconData, gameObject, icon);
                    if (icon == MapIcon.MARKICON)
                    {
                        // MARKICON keeps its own sprite; every other far icon takes the
                        // MISSIONGUIDE look, which also becomes its curIcon.
                        SetIconRectTrans(iconData, MapIcon.MARKICON);
                        MissionGuidePosAndRotation(iconData.iconObject, pos, MapIcon.MARKICON);
                    }
                    else
                    {
                        SetIconRectTrans(iconData, MapIcon.MISSIONGUIDE);
                        MissionGuidePosAndRotation(iconData.iconObject, pos, MapIcon.MISSIONGUIDE);
                    }

                }
                else
                {
                    HideIcon(iconData);
                }
            }
        }

        /// <summary>
        /// Reparents an existing object when its target parent changes, e.g. an icon moving from
        /// its layer root to the viewer when it turns into a guide.
        /// </summary>
        void CheckIconObject(MapIconData iconData, GameObject parent, MapIcon icon)
        {
            if (iconData.iconObject != null)
            {
                Transform curIconTrans = iconData.iconObject.transform;
                if (curIconTrans.parent != parent.transform)
                {
                    curIconTrans.SetParent(parent.transform);
                }
            }
            else
            {
                ShowIcon(iconData, parent, icon);
            }
        }


        void SetIconRectTrans(MapIconData iconData, MapIcon icon)
        {
            SetIcon(iconData, icon);
            GameObject curIconObject = iconData.iconObject;
            Image image = curIconObject.GetComponent<Image>();
            // The pivot is reset to centre each call because MARKICON switches it to
            // bottom-centre. Its 0.4 scale overrides the value GetScale set in SetIcon.
            image.rectTransform.pivot = new Vector2(0.5f, 0.5f);
            if (icon == MapIcon.MARKICON)
            {
                image.rectTransform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                image.rectTransform.pivot = new Vector2(0.5f, 0f);
            }

            if (icon== MapIcon.MISSIONAREA || icon == MapIcon.DateArea)
            {                
                // Area icons are sized by radius with a 48 minimum: radius 30 gives 48x48, radius
                // 80 gives 80x80.
                image.rectTransform.sizeDelta = iconData.imap.GetRadius() > 48f ? new Vector2(iconData.imap.GetRadius(), iconData.imap.GetRadius()) : new Vector2(48,48);                
            }
        }
        Vector3 GetPlayerMapPos()
        {
            Vector3 pos = ConvertGamePosToGameMap(Player.Self.GamePos);
            return pos;
        }

        void OnRoomChange(ScenarioModule.Arg arg)
        {
            // The map is deactivated while SetMap swaps the sprite and size, then shown again.
            gameMap.rectTransform.gameObject.SetActive(false);
            SetMap (arg.toScenarioName, false);
            gameMap.rectTransform.gameObject.SetActive(true);
        }
        void SetMap(string name, bool sceneChanged)
        {
            // mapDetail is cleared first and set again only for non-manual maps here, or later by
            // the manual-map callback.
            mapDetail = null;
            if (UIStateComm.Instance.mapInfo != null)
            {
                UIStateComm.Instance.mapInfo.GetComponent<MapInfo>().SetMapInfo(name);
            }
            GameConfigNs.SceneConfig scene = Module<GameConfigModule>.Self.GameConfig.GetScene(name);
            gameMap = curMap;
            miniSIzeMulti = scene.MiniSizeMulti;


            miniMapImage.sprite = UIUtils.GetSpriteByPath(scene.MapSprite);

            if (ManualMapCreator.Instance != null)
            {
                ManualMapCreator.Instance.ClearManualMap(ManualMapCreator.MapType.MiniMap);
            }
            // Destroy is deferred until the end of the frame, so indexing by childCount still
            // visits every child.
            for (int i = 0; i < manualMapObj.transform.childCount; i++)
            {
                Destroy(manualMapObj.transform.GetChild(i).gameObject);
            }
            manualMapObj.SetActive(false);
            GameConfigNs.SceneConfig sceneCfg = Module<GameConfigModule>.Self.GameConfig.GetScene(name);         

			if (scene.Manual)
			{
				ManualMap (name);        
				
			}
            else
			{
                mapSize_x = sceneCfg.radius * 2f;
                mapSize_z = sceneCfg.radius * 2f;
				// With radius 100 and centre (300, 50), mapSize is 200 and deltaCenter is (200, 0,
				// -50). The centre then lands on the image's pivot when the pivot is (0.5, 0.5).
				deltaCenter = new Vector3 (scene.MapCenter.x - sceneCfg.radius,0,scene.MapCenter.y- sceneCfg.radius);
                gameMap.rectTransform.sizeDelta =new Vector2(mapSize_x* miniSIzeMulti, mapSize_z* miniSIzeMulti);
                // The area-name detail is used on the first load (sceneChanged true) or for
                // "Main"; OnRoomChange passes false.
                if (sceneChanged || name == "Main")
                {
                    mapDetail = MapAreaNameMgr.Instance;
                }
            }

            
        }


        void ManualMap(string name)
        {
            // This only registers a callback. Sizes and deltaCenter keep their previous values
            // until ManualMapCreator invokes it.
            ManualMapCreator.Instance.ManualMapCB = () =>
            {
                float radius = ManualMapCreator.Instance.manualRadius;
                Vector3 center = ManualMapCreator.Instance.manualCenter;
                mapSize_x = radius * 2;
                mapSize_z = radius * 2;
                deltaCenter = new Vector3(center.x - radius, 0, center.z - radius);
                gameMap.rectTransform.sizeDelta = new Vector2(mapSize_x * miniSIzeMulti, mapSize_z * miniSIzeMulti);
                ManualMapCreator.Instance.ShowManualMap(manualMapObj, ManualMapCreator.MapType.MiniMap);
                manualMapObj.SetActive(true);
                mapDetail = ManualMapCreator.Instance;
            };
        }
        void Update()
        {
            // Nothing runs until EndLoad has set up the map.
            if (loadingComplete)
            {
                FreshMapIcon();
                PlayerPosInMiniMap();
            }
        }

        /// <summary>
        /// Spreads icon refreshes over several frames. With 12 icons, loopCount is 3, and frames
        /// cover 0-2, 3-5, 6-8 and 9-11 before a new snapshot starts. An empty list gives loopCount
        /// 0 and restarts every frame.
        /// </summary>
        private void FreshMapIcon()
        {
            if (!freshLoopStarted)
            {
                curLoopListIcon.Clear();
                curLoopListIcon.AddRange(listIconPrefabs);
                freshLoopStarted = true;
                loopCount = curLoopListIcon.Count / 5 + (curLoopListIcon.Count % 5 != 0 ? 1 : 0);
                loopIndex = 0;
            }
            for (int i = loopIndex; i < loopIndex + loopCount; i++)
            {
                if (i >= curLoopListIcon.Count)
                {
                    freshLoopStarted = false;
                    break;
                }
                // Skips entries removed from listIconPrefabs since the snapshot was taken.
                if (curLoopListIcon[i] != null && listIconPrefabs.Contains(curLoopListIcon[i]))
                {
                    MapIconData ido = curLoopListIcon[i];
                    MapIcon curIcon = ido.imap.GetIcon();
                    FreshMapIconCondition(ido, curIcon);
                }
            }
            // When loopIndex reaches the snapshot size, the pass is over and the next call takes a
            // new snapshot.
            loopIndex += loopCount;
            if (loopIndex >= curLoopListIcon.Count)
            {
                freshLoopStarted = false;
            }
        }
        #endregion
        private void OnDestroy()
        {

        }

    }
}
