/*
 * Full-screen map panel built on MapViewer. OnEnable resets the zoom, loads the current scene's
 * map, subscribes to the teleport message and pushes the WholeMap input mode, and OnDisable undoes
 * each of these. Every frame, Update eases ScaleFactor toward the Scale target and resizes the map
 * around the cursor icon. The view can swap between the scene map and the world map, where a
 * dungeon marker replaces the player icon. SetMap's mapSize and deltaCenter drive all conversions
 * between game positions and map positions, so SetMap must run after each change of gameMap.
 */
using UnityEngine;
using UnityEngine.UI;
using Cyrivan;
using System;
using System.Collections.Generic;
using Cyrivan.MapNs;
using DigHole;
using Cyrivan.ModuleNs;
using Cyrivan.MessageSystem;
using PETools;
using Cyrivan.ScenarioNs;
using TMPro;
using Cyrivan.StoreNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.DungeonModuleNs;
using Cyrivan.GameFlagNs;
using Cyrivan.ScreenMaskNs;
using Cyrivan.UISystemNs.UIBase.KeyHint;

namespace Cyrivan.UISystemNs
{
    public class WholeMapViewer : MapViewer
    {

        [SerializeField]
        TextMeshProUGUI mapName;


        [SerializeField]
        UIKeyHintCtr keyHint;

        [SerializeField]
        GameObject backToWorldMap;

        [SerializeField]
        public GameObject AheadToDungeonMap;

        [SerializeField]
        protected List<LayerObject> iconLayersWorldMap;

        [SerializeField]
        protected GameObject defaultRootWorldMap;
        /// <summary>
        /// Scene names that offer the dungeon-entrance teleport: PreSetWholeMap shows the teleport
        /// key hints only for these, and TpEntrance acts only in them.
        /// </summary>
        static readonly List<string> voxelDungeon = new List<string> {  "VoxelDungeon", "VoxelDungeon2" };

        /// <summary>
        /// Cleared while the world map is shown, and set again on returning to the scene map or on
        /// enable.
        /// </summary>
        public bool canSetMarkIcon = false;

        [SerializeField]
        Image DungeonLocation;

        /// <summary>
        /// This is compared with gameMap in FreshMapIconCondition, and SetMarkIcon converts click
        /// positions into its rectTransform space.
        /// </summary>
        Image NowPlayingMap;//当前播放的地图，如果玩家在世界地图则为世界地图等。

        /// <summary>
        /// World-map ScaleFactor saved by AheadDungeonMap and restored by BackWorldMap; it starts
        /// at 1.
        /// </summary>
        float worldScaleTemp = 1;

        /// <summary>
        /// Game units per map pixel, recomputed in RelocateGameMapIcon. For example, mapSize 1000
        /// on a 1920-pixel map gives about 0.52.
        /// </summary>
        float scaleFactor_x;//地图与坐标转换的比值
        float scaleFactor_y;
        /// <summary>
        /// Current eased zoom; the map's side length is minSize times this value.
        /// </summary>
        float ScaleFactor = 1f;
            /// <summary>
            /// Scene-map ScaleFactor saved by BackWorldMap and restored by AheadDungeonMap.
            /// </summary>
            float scaleTemp;
        

        const float minScale = 1f;
        const float maxScale = 3f;

      
        /// <summary>
        /// Setting Scale only changes the target, clamped to 1..3; LerpScale moves ScaleFactor
        /// toward it a step each frame.
        /// </summary>
        public float Scale
        {
            get { return lerpTargetScale; }
            set
            {
                lerpTargetScale = Mathf.Clamp(value, minScale, maxScale);
            }
        }
        float minSize;//最小矩形尺寸
        float lerpTargetScale;//趋于
        /// <summary>
        /// 缩放
        /// </summary>
        void LerpScale()
        {
            // Runs while a gap remains, relocating icons every frame. Each step covers 20% of the
            // gap, so going from 1 toward 2 gives 1.2, 1.36, 1.488 and so on.
            if (Mathf.Abs(lerpTargetScale - ScaleFactor) > float.Epsilon)
            {
                float lastFactor = ScaleFactor;
                ScaleFactor = Mathf.Lerp(ScaleFactor, lerpTargetScale, 0.2f);
                // The active cursor icon's position in mask space is the zoom centre, so MapInput
                // must have an active icon whenever the zoom changes.
                Vector3 center = mask.InverseTransformPoint(mapInput.GetActiveIcon().rectTransform.position);
                gameMap.rectTransform.sizeDelta = new Vector2(minSize * ScaleFactor, minSize * ScaleFactor);
                // The offset from the centre is scaled by the same ratio as the size, which keeps
                // the map point under the cursor fixed. For example, with the centre at the
                // origin, a map at (100,0) going from factor 1 to 1.2 moves to (120,0).
                gameMap.rectTransform.localPosition = (gameMap.rectTransform.localPosition - center) * ScaleFactor / lastFactor + center;

                RelocateGameMapIcon();
            }
        }

      
        /// <summary>
        /// Exposes forceWorldMap to the base viewer; BackWorldMap sets it and AheadDungeonMap
        /// clears it.
        /// </summary>
        protected override bool ForceMainMap
        {
            get
            {
                return forceWorldMap;
            }
        }

        bool forceWorldMap = false;

        bool mapOpened = false;

        public bool MapOpened
        {
            get
            {
                return mapOpened;
            }

        }
        bool showCursor;

        [SerializeField]
        GameObject manualMapObj;

        [SerializeField]
        Image worldMap;

        /// <summary>
        /// gameMap is swapped between worldMap and curMap by BackWorldMap and AheadDungeonMap, so
        /// every conversion works on whichever map is showing.
        /// </summary>
        public Image GameMap
        {
            get
            {
                return gameMap;
            }
            set
            {
                gameMap = value;
            }
        }

        [SerializeField]
        RectTransform mask = default(RectTransform);
        MapInput mapInput;

        /// <summary>
        /// Reused buffer for ShowDetails, cleared at the start of each call.
        /// </summary>
        List<IMap> imapShowInfo = new List<IMap>();

        public Vector3 playerIconPos
        {
            get
            {
                return playerIcon.rectTransform.localPosition;
            }
        }

        public Vector3 DungeonPlayerIconPos
        {
            get
            {
                return DungeonLocation.rectTransform.localPosition;
            }
        }

        public Vector2 MaskPos
        {
            get
            {
                return mask.localPosition;
            }
        }
        public Vector2 MaskWorldPos
        {
            get
            {
                return mask.position;
            }
        }
        public Vector2 MaskSize
        {
            get
            {
                return mask.rect.size;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // MapInput must sit on the same GameObject; OnEnable, LerpScale and ShowDetails all
            // dereference it.
            mapInput = GetComponent<MapInput>();
        }

        protected override void OnEnable()
        {

            // minSize must be known before the map is sized further down.
            FreshMinSize();

            // Zoom resets to 1 on every open, and the target matches it, so LerpScale does nothing
            // until Scale is changed.
            ScaleFactor = 1;
            lerpTargetScale = ScaleFactor;

            base.OnEnable();

            // Calls Update directly to refresh minSize and run one zoom step before the map is
            // built.
            Update();
            // PreSetWholeMap must run before OpenWholeMap, because it picks which image gameMap
            // refers to and sets the mapSize and deltaCenter used to place icons.
            PreSetWholeMap();
            OpenWholeMap();
            canSetMarkIcon = true;
            mapInput.enabled = true;

            // Paired with Unsubscribe and Pop in OnDisable.
            MessageManager.Instance.Subscribe("UIOtherTpDungeonEntrance", TpEntrance);

            Cyrivan.ModuleNs.Module<InputSolutionModule>.Self.Push(SolutionType.WholeMap);

            // reset map scale
            gameMap.rectTransform.sizeDelta = new Vector2(minSize, minSize);

            // OpenWholeMap sized the map to 1920, so after the reset to minSize the icons are
            // placed again for the new size.
            RelocateGameMapIcon();

        }

        /// <summary>
        /// Tests the canvas mouse position against a rectangle of the mask's size centred on
        /// mask.localPosition, with edges counting as inside. For example, an 800×600 mask at
        /// (100,0) accepts x from -300 to 500 and y from -300 to 300.
        /// </summary>
        public bool CheckMouseDragInsideMap()
        {
            Vector2 pos = UIStateComm.Instance.GetMousePosInCanvas();
            if (pos.x >= -mask.rect.width / 2 + mask.localPosition.x && pos.x <= mask.rect.width / 2 + mask.localPosition.x
                && pos.y >= -mask.rect.height / 2 + mask.localPosition.y && pos.y <= mask.rect.height / 2 + mask.localPosition.y)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        void TpHome(object[] o)
        {
            UIStateMgr.Instance.PopState();
            ModuleNs.Module<ScenarioModule>.Self.LoadScenario("PlayerHome");
        }

        /// <summary>
        /// Handler for UIOtherTpDungeonEntrance; it does nothing outside voxel dungeon scenes.
        /// </summary>
        void TpEntrance(object[] o)
        {
            if (voxelDungeon.Contains(Cyrivan.ModuleNs.Module<ScenarioModule>.Self.CurrentScenarioName))
            {
                // Passed to ChoiceTipsUI as its first argument. It closes the map, holds the Load
                // flag, fades in instantly and blocks input. After 3 seconds it moves the player
                // to the dungeon birth point, fades out and restores input, and one second later
                // it drops the Load flag.
                Action action = () =>
                {
                    UIStateMgr.Instance.PopState();

                    // This instance is the token later removed from Flag.Load, so the same object
                    // must be passed to Remove.
                    BoolTrue mask = new BoolTrue();
                    Singleton<GameFlag>.Instance.Add(Flag.Load, mask);
                    Singleton<FadeMask>.Instance.FadeIn(0f, 1f, string.Empty, false, -1);
                    // inputDisable is a shared field token, so the same instance is removed after
                    // the move.
                    Cyrivan.ModuleNs.Module<InputSolutionModule>.Self.AddDisable(inputDisable);
                    Singleton<TaskRunner>.Instance.RunDelayTask(3f, true, () =>
                    {
                        ModuleNs.Module<Player>.Self.GamePos = VoxelDungeonController.Instance.playerBirthPoint.position;
                        ModuleNs.Module<Player>.Self.GameRot = VoxelDungeonController.Instance.playerBirthPoint.rotation;
                        Singleton<FadeMask>.Instance.FadeOut(0f, 1f, string.Empty, -1);
                        Cyrivan.ModuleNs.Module<InputSolutionModule>.Self.RemoverDisable(inputDisable);
                        Singleton<TaskRunner>.Instance.RunDelayTask(1f, true, () =>
                        {

                            Singleton<GameFlag>.Instance.Remove(Flag.Load, mask);

                        });
                    });
                };
                MessageManager.Instance.Dispatch("StartTpDungeonEntrence", null, DispatchType.IMME, 2f);//调用sequence
                MessageManager.Instance.Dispatch("ChoiceTipsUI", new object[] { action, null, null, null, TextMgr.GetStr(100488), false }, DispatchType.IMME, 2f);//询问是否tp
  
            }
        }

        void PreSetWholeMap()
        {
            // The dungeon marker is only for the world-map view, so it is hidden when starting on
            // the scene map.
            DungeonLocation.gameObject.SetActive(false);
            string cur = Cyrivan.ModuleNs.Module<ScenarioModule>.Self.CurSceneCfg.sceneName;
            bool showTp = voxelDungeon.Contains(cur);
            if (keyHint != null)
            {
                // Key hints are shown only in voxel dungeon scenes, where the teleport is
                // available.
                keyHint.SetKeyShow(0, showTp, showTp, showTp, showTp);
            }
            GameMap = curMap;
            SetMap(cur);
            NowPlayingMap = GameMap;
            // Outside Main, the back-to-world button is offered. If the Ahead button is still
            // active, AheadDungeonMap restores the scene map and sets both buttons itself. In Main
            // the scene map is already the world map, so the back button stays hidden.
            if (cur != "Main")
            {
                if (AheadToDungeonMap.activeSelf)
                {
                    AheadDungeonMap();
                }
                else
                {
                    backToWorldMap.SetActive(true);
                }
            }
            else
            {
                if (AheadToDungeonMap.activeSelf)
                {
                    AheadDungeonMap();
                }

                backToWorldMap.SetActive(false);
            }
        }

        /// <summary>
        /// Sets mapSize and deltaCenter, the square game area the image covers, with deltaCenter as
        /// its lower-left corner in game x/z (MapCenter.y is used as z). For example, radius 200
        /// centred at (300,500) gives mapSize 400 and deltaCenter (100,0,300). Manual scenes take
        /// the radius and centre from ManualMapCreator and show its generated map in manualMapObj.
        /// </summary>
        void SetMap(string name)
        {
            var scene = Module<GameConfigModule>.Self.GameConfig.GetScene(name);

            mapName.text = scene.name;
            GameMap.sprite = UIUtils.GetSpriteByPath(scene.MapSprite);

            if (scene.Manual)
            {
                var manualRadius = ManualMapCreator.Instance.manualRadius;
                var manualCenter = ManualMapCreator.Instance.manualCenter;
                mapSize_x = manualRadius * 2;
                mapSize_z = manualRadius * 2;
                deltaCenter = new Vector3(manualCenter.x - manualRadius, 0, manualCenter.z - manualRadius);
                ManualMapCreator.Instance.ShowManualMap(manualMapObj, ManualMapCreator.MapType.WholeMap);
                manualMapObj.SetActive(true);
            }
            else
            {
                mapSize_x = scene.radius * 2;
                mapSize_z = scene.radius * 2;
                deltaCenter = new Vector3(scene.MapCenter.x - scene.radius, 0, scene.MapCenter.y - scene.radius);
            }
        }

        public void BackWorldMap()
        {
            Debug.Log("ClickBack");
            NowPlayingMap = worldMap;
            forceWorldMap = true;
            backToWorldMap.SetActive(false);
            AheadToDungeonMap.SetActive(true);

            GameMap.gameObject.SetActive(false);
            worldMap.gameObject.SetActive(true);

            DungeonLocation.gameObject.SetActive(true);
            // Saves the scene-map zoom before switching so that AheadDungeonMap can restore it.
            scaleTemp = ScaleFactor;

            // GameMap must be swapped before SetMap so that the sprite goes to the world-map image
            // and the conversions use the world map's sizes.
            GameMap = worldMap;
            SetMap("Main");
            ScaleFactor = worldScaleTemp;

            // The marker is placed from the current scene's position converted onto the world map.
            DungeonLocation.rectTransform.localPosition = GetDungeonPosOfWorldMap();
            RelocateGameMapIcon();

            // Centres the view on the dungeon marker by offsetting the map by the marker's
            // negative position.
            GameMap.rectTransform.localPosition = new Vector3(-DungeonLocation.rectTransform.localPosition.x, -DungeonLocation.rectTransform.localPosition.y, 0);
            canSetMarkIcon = false;
        }

        public void AheadDungeonMap()
        {
            Debug.Log("ClickAhead");
            NowPlayingMap = curMap;
            forceWorldMap = false;
            string cur = Cyrivan.ModuleNs.Module<ScenarioModule>.Self.CurSceneCfg.sceneName;
            // Saves the world-map zoom for the next BackWorldMap.
            worldScaleTemp = ScaleFactor;

            GameMap = curMap;

            SetMap(cur);
            backToWorldMap.SetActive(true);
            AheadToDungeonMap.SetActive(false);
            GameMap.gameObject.SetActive(true);
            worldMap.gameObject.SetActive(false);

            DungeonLocation.gameObject.SetActive(false);
            ScaleFactor = scaleTemp;
            // Centres the view on the player icon's current local position.
            GameMap.rectTransform.localPosition = new Vector3(-playerIcon.rectTransform.localPosition.x, -playerIcon.rectTransform.localPosition.y, 0);
            RelocateGameMapIcon();
            canSetMarkIcon = true;
        }

        Vector3 GetDungeonPos()
        {

            string cur = Cyrivan.ModuleNs.Module<ScenarioModule>.Self.CurSceneCfg.sceneName;
            // Gets a game position from the base GetOtherScenePos for the current scene's config
            // entry; GetDungeonPosOfWorldMap and RelocateGameMapIcon convert it onto the map.
            Vector3 otherScenePos = GetOtherScenePos(Cyrivan.ModuleNs.Module<GameConfigModule>.Self.GameConfig.GetScene(cur));
            return otherScenePos;
        }
        /// <summary>
        /// 实时显示dungeon坐标
        /// </summary>
        /// <returns></returns>
        Vector3 GetDungeonPosOfWorldMap()
        {
            Vector3 otherScenePos = GetDungeonPos();
            Vector3 targetPos = ConvertGamePosToGameMap(otherScenePos);
            return targetPos;
        }

        /// <summary>
        /// 展开大地图
        /// </summary>
        public void OpenWholeMap()
        {
            gameMap.rectTransform.pivot = new Vector2(0.5f, 0.5f);
            // Temporary size; OnEnable afterwards shrinks the map to minSize.
            gameMap.rectTransform.sizeDelta = new Vector2(1920, 1920);
            // Parenting the player icon to the map makes it move and scale with the map.
            playerIcon.rectTransform.SetParent(gameMap.transform);
            // Negating the yaw maps clockwise world turning onto the UI's z rotation.
            playerIcon.rectTransform.eulerAngles = new Vector3(0, 0, -playTrans.eulerAngles.y);

            RelocateGameMapIcon();

            // Offsets the map so that the player icon sits at the origin of the map's parent.
            gameMap.rectTransform.localPosition = new Vector3(-playerIcon.rectTransform.localPosition.x, -playerIcon.rectTransform.localPosition.y, 0);

            gameMap.gameObject.SetActive(true);
            mapOpened = true;

        }
        /// <summary>
        /// 重新根据放缩倍数排列icon
        /// </summary>
        public void RelocateGameMapIcon()
        {
            FreshMapIcon();
            // While the dungeon marker is active (world-map view), the marker is placed from the
            // scene position. Otherwise the player icon is placed from its position relative to
            // deltaCenter.
            Vector3 pos = DungeonLocation.gameObject.activeSelf ? GetDungeonPos() : GetPlayerPos();
            if (DungeonLocation.gameObject.activeSelf)
            {
                Vector3 nAim = ConvertGamePosToGameMap(pos);
                DungeonLocation.rectTransform.localPosition = new Vector3(nAim.x, nAim.y, 0);
            }
            else
            {
                scaleFactor_x = mapSize_x / GameMap.rectTransform.sizeDelta.x;
                scaleFactor_y = mapSize_z / GameMap.rectTransform.sizeDelta.y;

                Vector2 sizeDel = GameMap.rectTransform.sizeDelta;
                // Converts game units to pixels and shifts the origin from the map corner to the
                // pivot. For example, with pivot 0.5, mapSize 400 and a 1920 map, scaleFactor is
                // about 0.2083, so a game offset of 100 gives 480 − 960 = −480.
                float pos_x = (pos.x / scaleFactor_x - sizeDel.x / 2f + (sizeDel.x) * (0.5f - GameMap.rectTransform.pivot.x));
                float pos_y = (pos.z / scaleFactor_y - sizeDel.y / 2f + (sizeDel.y) * (0.5f - GameMap.rectTransform.pivot.y));

                playerIcon.rectTransform.localPosition = new Vector3(pos_x, pos_y, 0);
            }

            // Keeps the player icon drawn above the other map children.
            playerIcon.rectTransform.SetAsLastSibling();
        }

        protected override void FreshMapIconCondition(MapIconData iconData, MapIcon icon)
        {
            if (icon != MapIcon.MAX)
            {
                // Only icons outside the WEAPON..COMPANY enum range, plus FOLLOW, MISSIONAREA and
                // MARKICON, are shown here; MAX is always skipped.
                if (icon < MapIcon.WEAPON || icon > MapIcon.COMPANY || icon == MapIcon.FOLLOW || icon == MapIcon.MISSIONAREA || icon == MapIcon.MARKICON)
                {
                    if (NowPlayingMap == gameMap)//玩家当前处于的地图
                    {
                        CheckIconObject(iconData, GetIconLayerParent(GetIconSpriteLayer(icon)), icon);
                    }
                    else
                    {
                        CheckIconObject(iconData, GetIconLayerParent(GetIconSpriteLayer(icon)), icon);
                    }
                    SetIconRectTrans(iconData, icon);
                }
            }
        }
        /// <summary>
        /// SetMarkIcon函数，用于添加或删除自定义指示物
        /// </summary>
        /// <param name="iconImage"></param>
        public void SetMarkIcon(Image iconImage)
        {

            // Converts the clicked image's world position into the displayed map's local space;
            // ReverseConvertGamePosFromGameMap then turns it into game coordinates.
            Vector3 pos = NowPlayingMap.rectTransform.InverseTransformPoint(iconImage.rectTransform.position);
            MarkIcon curMarkIcon = Module<MapModule>.Self.curMark;
            // If a mark already exists, this call only removes it. Otherwise it creates one at the
            // clicked point, tagged with the current scenario.
            if (curMarkIcon != null)
            {
                Module<MapModule>.Self.RemoveMark(curMarkIcon);
            }
            else
            {
                curMarkIcon = new MarkIcon(ReverseConvertGamePosFromGameMap(new Vector3(pos.x, pos.y, 0)),
                                                             Cyrivan.ModuleNs.Module<ScenarioModule>.Self.CurrentScenarioName);
                Module<MapModule>.Self.AddMark(curMarkIcon);
            }
            FreshMapIcon();
        }
        void CheckIconObject(MapIconData iconData, GameObject parent, MapIcon icon)
        {
            // Existing icon objects are reused and reparented only when the layer parent differs.
            // New ones get a BoxCollider2D, except TextOnly and MAX, so that ShowDetails can
            // hit-test them.
            if (iconData.iconObject != null)
            {
                Transform iconTransform = iconData.iconObject.transform;
                if (iconTransform.parent != parent.transform)
                {
                    iconTransform.SetParent(parent.transform);
                }
            }
            else
            {
                ShowIcon(iconData, parent, icon);
                GameObject go = iconData.iconObject;
                if (icon != MapIcon.TextOnly && icon != MapIcon.MAX)
                {
                    go.AddComponent<BoxCollider2D>();
                }
            }
        }

        void SetIconRectTrans(MapIconData iconData, MapIcon icon)
        {
            GameObject go = iconData.iconObject;
            Image goImage = go.GetComponent<Image>();

            SetIcon(iconData, icon);
            goImage.rectTransform.pivot = new Vector2(0.5f, 0.5f);

            BoxCollider2D box2D = go.GetComponent<BoxCollider2D>();
            if (box2D != null)
            {
                if (GetIconusePrefab(icon))
                {
                    box2D.size = (go.transform as RectTransform).rect.size;
                }
            }
            // Area icons are sized from the world radius times the zoom, never below 72. For
            // example, radius 50 at ScaleFactor 2 gives 100, while radius 30 gives 60 and is
            // raised to 72.
            if (icon == MapIcon.MISSIONAREA || icon == MapIcon.DateArea)
            {
                float radius = iconData.imap.GetRadius() * ScaleFactor;
                if (radius <= 72)
                {
                    goImage.rectTransform.sizeDelta = new Vector2(72, 72);
                }
                else
                {
                    goImage.rectTransform.sizeDelta = new Vector2(radius, radius);
                }
            }

            // Icons after COMPANY in the enum get a collider at 80% of their size. Mark icons use
            // the full size and a bottom-centre pivot, so their bottom edge sits on the marked
            // point.
            if (icon > MapIcon.COMPANY && icon != MapIcon.TextOnly)
            {
                box2D.size = goImage.rectTransform.sizeDelta * 0.8f;
            }
            if (icon == MapIcon.MARKICON)
            {
                box2D.size = goImage.rectTransform.sizeDelta;
                goImage.rectTransform.pivot = new Vector2(0.5f, 0f);
            }
        }

        /// <summary>
        /// 游戏坐标转地图坐标
        /// 由于地图公式改变特殊处理
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        float ReGameConvertXaxis(float x)
        {


            // Pixels per game unit. Adding back the pivot offset measures x from the map's left
            // edge before dividing. For example, with size 1920, mapSize 400 and pivot 0.5, local
            // x 0 gives (0+960)/4.8 = 200.
            float worldConvert = GameMap.rectTransform.sizeDelta.x / mapSize_x;

            return ((x + GameMap.rectTransform.pivot.x * GameMap.rectTransform.sizeDelta.x) / worldConvert);
        }
        /// <summary>
        /// 地图坐标转游戏坐标
        /// //由于地图公式改变特殊处理
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        float ReGameConvertZaxis(float z)
        {
            // Same as the x axis, but uses height and the y pivot, since map y stands for game z.
            float worldConvert = GameMap.rectTransform.sizeDelta.y / mapSize_z;

            return ((z + GameMap.rectTransform.pivot.y * GameMap.rectTransform.sizeDelta.y) / worldConvert);
        }
        /// <summary>
        /// Reverse游戏坐标转地图坐标（特殊处理)
        /// </summary>
        /// <param name="vec3"></param>
        /// <returns></returns>
        Vector3 ReverseConvertGamePosFromGameMap(Vector3 vec3)
        {
            // Height is always 0. Adding deltaCenter turns the corner-relative result into
            // absolute game coordinates, so 200 + deltaCenter.x of 100 gives 300.
            return new Vector3(ReGameConvertXaxis(vec3.x) + deltaCenter.x, 0, ReGameConvertZaxis(vec3.y) + deltaCenter.z);
        }
        protected override void SetIconText(TextMeshProUGUI iconText, IMap imap)
        {
            base.SetIconText(iconText, imap);

            // A label fades in over the last 0.25 of zoom below its enable factor. For example,
            // with factor 1.5, ScaleFactor 1.3 gives alpha 0.2, and ScaleFactor 1.25 or less gives
            // 0.
            float factor = imap.GetDisplayInfoEnableFactor();
            if (factor > ScaleFactor)
            {
                Color sourceColor = iconText.color;
                float a = Mathf.Clamp01(1 - (factor - ScaleFactor) / 0.25f);
                iconText.color = new Color(sourceColor.r, sourceColor.g, sourceColor.b, a);
            }
            else
            {
                Color sourceColor = iconText.color;
                iconText.color = new Color(sourceColor.r, sourceColor.g, sourceColor.b, 1);
            }
        }

        Vector3 GetPlayerPos()
        {
            Vector3 pos = Module<Player>.Self.GamePos;

            // Position in game units relative to the lower-left corner deltaCenter;
            // RelocateGameMapIcon reads only x and z.
            Vector3 nAim = new Vector3(pos.x - deltaCenter.x, pos.y, pos.z - deltaCenter.z);


            return nAim;
        }

        string GetName(MapIcon icon)
        {
            // WEAPON, CLOTH and FOOD select store types 1 to 3, whose name IDs come from the store
            // manager; the other icons use fixed text, with ID 0 as the fallback.
            int clothType = 0;
            if (icon == MapIcon.WEAPON)
            {
                clothType = 1;
            }
            if (icon == MapIcon.CLOTH)
            {
                clothType = 2;
            }
            if (icon == MapIcon.FOOD)
            {
                clothType = 3;
            }
            if (icon == MapIcon.COMPANY)
            {
                return TextMgr.GetStr(100066);
            }
            if (icon == MapIcon.TRANSFERPOINT)
            {
                return "传送点";
            }
            if (icon == MapIcon.TAVERN)
            {
                return TextMgr.GetStr(100151);
            }
            if (icon == MapIcon.BUSSTATION)
            {
                return TextMgr.GetStr(100152);
            }
            if (clothType != 0)
            {
                return TextMgr.GetStr(Cyrivan.ModuleNs.Module<StoreManagerV40>.Self.GetStore(clothType).storeData.nameId);
            }
            return TextMgr.GetStr(0);
        }
        /// <summary>
        /// Shared token for disabling input during the teleport; the same instance is added and
        /// removed.
        /// </summary>
        BoolTrue inputDisable = new BoolTrue();
        /// <summary>
        /// 鼠标选择图标
        /// </summary>
        /// <param name="image"></param>
        /// <param name="details"></param>
        /// <param name="isDrag"></param>
        /// <param name="nearestAim"></param>
        public virtual void ShowDetails(Image image, MapHoverDetail details, bool isDrag, out Vector2 nearestAim)
        {
            // Lists in details every active icon other than MAX and TextOnly whose collider
            // overlaps the cursor image's collider. While dragging, nothing is collected and
            // details is refreshed empty.
            nearestAim = Vector2.zero;
            float nearDistance = 50f;
            imapShowInfo.Clear();
            if (isDrag == false)
            {
                BoxCollider2D box2D = image.GetComponent<BoxCollider2D>();
                for (int i = 0; i < listIconPrefabs.Count; i++)
                {
                    if (listIconPrefabs[i].iconObject == null)
                    {
                        continue;
                    }
                    if (listIconPrefabs[i].iconObject.activeSelf == true && listIconPrefabs[i].imap.GetIcon() != MapIcon.MAX
                        && listIconPrefabs[i].imap.GetIcon() != MapIcon.TextOnly)
                    {
                        BoxCollider2D iconBox2D = listIconPrefabs[i].iconObject.GetComponent<BoxCollider2D>();
                        if (iconBox2D != null)
                        {
                            // Without mouse and keyboard, also tracks the closest collider icon
                            // within 50 units in cursor-local space and returns it through
                            // nearestAim; nearestAim stays zero when there is none.
                            if (Singleton<InputDeviceDetector>.Instance.CurDevice != InputSolutionNs.InputDevice.MouseKeyboard)
                            {
                                Vector3 trans = mapInput.GetActiveIcon().rectTransform.InverseTransformPoint(listIconPrefabs[i].iconObject.transform.position);
                                float distance = Vector2.Distance(Vector2.zero,(Vector2)trans);
                                if (nearDistance > distance)
                                {
                                    nearDistance = distance;
                                    nearestAim = trans;
                                }
                            }
                            if (box2D.bounds.Intersects(iconBox2D.bounds))
                            {
                                imapShowInfo.Add(listIconPrefabs[i].imap);
                            }

                        }
                    }
                }
            }
            details.Fresh(imapShowInfo);

        }

        protected GameObject GetWorldMapIconLayerParent(IconLayer layer)
        {
            // Falls back to defaultRootWorldMap when no layer entry matches; when several match,
            // Find returns the first.
            LayerObject layerObj = iconLayersWorldMap.Find(

                (LayerObject o) =>
                {
                    return (o.layer == layer);
                }
                );

            if (layerObj == null)
            {
                return defaultRootWorldMap;
            }
            return layerObj.root;
        }
        [ExposeMethod]
        void FreshMinSize()
        {
            // Uses the larger mask side so that the square map at zoom 1 covers the whole mask;
            // for example, a 1600×900 mask gives 1600.
            minSize = Mathf.Max(mask.rect.size.x, mask.rect.size.y);
        }

        override protected float GetScale(MapIcon icon)
        {
            // For icons found in iconSpriteList, bridge icons and MapOcclusion sprites use
            // MapSizeToSpriteRectScale and the rest use 1; icons not in the list defer to the base
            // class.
            for (int i = 0; i < iconSpriteList.Count; i++)
            {
                if (iconSpriteList[i].icon == icon)
                {
                    if (icon == MapIcon.Bridge || icon == MapIcon.BridgeStep1 || icon == MapIcon.BridgeStep2)
                    {
                        return MapSizeToSpriteRectScale;
                    }
                    return iconSpriteList[i].layer == IconLayer.MapOcclusion ? MapSizeToSpriteRectScale : 1;
                }
            }
            return base.GetScale(icon);
        }

        void Update()
        {
            // OnEnable also calls this directly; refreshing minSize every frame follows any resize
            // of the mask.
            FreshMinSize();
            LerpScale();
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            MessageManager.Instance.Unsubscribe("UIOtherTpDungeonEntrance", TpEntrance);
            // The input module and ManualMapCreator may be null here, so both are checked before
            // use.
            if (Module<InputSolutionModule>.Self != null)
            {
                Module<InputSolutionModule>.Self.Pop();
            }
            mapInput.enabled = false;
            if (ManualMapCreator.Instance != null)
            {
                ManualMapCreator.Instance.ClearManualMap(ManualMapCreator.MapType.WholeMap);
            }
        }

    }
}
