/*
 * Drives a map viewer's panning, zoom, cursor icons and off-screen player guide from mouse and
 * joystick input. Awake finds the WholeMapViewer on the same object. OnEnable subscribes to five
 * message names and to device changes, and OnDisable removes them. Each Update runs these steps in
 * order: auto-return, mouse drag, mouse icon placement, clamping the map into bounds, asking the
 * viewer for hover details and a joystick aim offset, then easing the joystick icon. LateUpdate
 * then places the guide arrow. The pan bounds are shared state that FreshLimitValue recomputes
 * from map size, pivot and mask size before each use.
 */
namespace Cyrivan.UISystemNs
{
    using Cyrivan;
    using Cyrivan.InputSolutionNs;
    using Cyrivan.MapNs;
    using Cyrivan.MessageSystem;
    using Cyrivan.ModuleNs;
    using Cyrivan.ScenarioNs;
    using System;
    using System.Runtime.InteropServices;
    using UnityEngine;
    using UnityEngine.UI;

    public class MapInput : MonoBehaviour
    {
        [SerializeField]
        private Image m_MouseIcon;
        [SerializeField]
        private Image m_JoyStickeIcon;
        [SerializeField]
        private MapHoverDetail m_MouseDetails;
        [SerializeField]
        private MapHoverDetail m_JoyStickDetails;
        [SerializeField]
        private GameObject mouseDetailParent;
        [SerializeField]
        private GameObject JoyStickDetailParent;
        [SerializeField]
        private GameObject mouseHandler;
        [SerializeField]
        private Image m_PlayerGuide;
        /// <summary>
        /// Found in Awake on this GameObject. AutoDragMap and MapZoom skip their work when it is
        /// null; the other methods dereference it directly.
        /// </summary>
        private WholeMapViewer m_WholeMap;
        /// <summary>
        /// Player icon position in this component's local space. LateUpdate and ReturnOriPos
        /// refresh it; AutoMove steers toward it and the guide arrow points at it.
        /// </summary>
        [SerializeField]
        private Vector3 m_AimingPos;
        /// <summary>
        /// FreshLimitValue overwrites the four pan bounds before each use, so any values set in the
        /// inspector do not survive.
        /// </summary>
        [SerializeField]
        private float m_LimitedXaxis_Left;
        [SerializeField]
        private float m_LimitedXaxis_Right;
        [SerializeField]
        private float m_LimitedYaxis_Up;
        [SerializeField]
        private float m_LimitedYaxis_Down;
        private float m_ScrollValue;
        /// <summary>
        /// While set, Update pans the map toward m_AimingPos every frame. ReturnOriPos sets it;
        /// AutoMove or AutoDragMap clears it.
        /// </summary>
        private bool m_AutoReturn;
        /// <summary>
        /// Mouse position at press. On release, a mark is placed only if the mouse moved less than
        /// one pixel since then.
        /// </summary>
        private Vector3 clickDownRecord;
        /// <summary>
        /// True from a drag start inside the map until release. While it is true, Update pans the
        /// map by the raw mouse delta.
        /// </summary>
        private bool isDrag;
        /// <summary>
        /// True while the last cursor message had a nonzero axis. It stops Update from pulling the
        /// joystick icon toward targetJoystickAim.
        /// </summary>
        private bool joystickMoving;
        /// <summary>
        /// Filled by ShowDetails each frame. When the stick is idle, 40% of it is applied to the
        /// joystick icon.
        /// </summary>
        private Vector2 targetJoystickAim;
        /// <summary>
        /// OS cursor position in screen pixels, saved at drag start. The cursor is warped back here
        /// every drag frame and on release, so mouse deltas keep arriving while the pointer stays
        /// put.
        /// </summary>
        private POINT startDrag;

        private void Awake()
        {
            this.m_WholeMap = base.GetComponent<WholeMapViewer>();
        }

        /// <summary>
        /// Pans the map by speed units per second along (h, v), using fixedDeltaTime. Any axis step
        /// that would push further past its bound is zeroed. For example, with x already left of
        /// the left bound, a negative h makes num 0, while a positive h still moves it back inward.
        /// </summary>
        private void AutoDragMap(float h, float v, float speed)
        {
            if ((m_WholeMap != null))
            {
                Vector3 localPosition = m_WholeMap.GameMap.rectTransform.localPosition;
                FreshLimitValue(m_WholeMap.GameMap.rectTransform.sizeDelta);
                float num = (h * Time.fixedDeltaTime) * speed;
                float num2 = (v * Time.fixedDeltaTime) * speed;
                if (localPosition.x < m_LimitedXaxis_Left)
                {
                    num = (num > 0f) ? num : 0f;
                }
                if (localPosition.x > m_LimitedXaxis_Right)
                {
                    num = (num < 0f) ? num : 0f;
                }
                if (localPosition.y > m_LimitedYaxis_Up)
                {
                    num2 = (num2 < 0f) ? num2 : 0f;
                }
                if (localPosition.y < m_LimitedYaxis_Down)
                {
                    num2 = (num2 > 0f) ? num2 : 0f;
                }
                // Auto-return is cleared only when both axes were asked to move and both were
                // blocked, which means the map is pinned in a corner.
                if (((h != 0f) && (num == 0f)) && ((v != 0f) && (num2 == 0f)))
                {
                    m_AutoReturn = false;
                }
                m_WholeMap.GameMap.rectTransform.localPosition = localPosition + new Vector3(num, num2);
            }
        }

        /// <summary>
        /// Pans opposite to the destination's direction at 3000 units per second. The return stops
        /// once the sum of the map's local position and the destination is shorter than 35.
        /// </summary>
        private void AutoMove(Vector3 destination)
        {
            Vector3 vector = Vector3.Normalize(destination);
            this.AutoDragMap(-vector.x, -vector.y, 3000f);
            if ((this.m_WholeMap.GameMap.rectTransform.localPosition + destination).magnitude < 35f)
            {
                this.m_AutoReturn = false;
            }
        }

        /// <summary>
        /// Angle of vec3 measured from straight up, from 0 up to but not including 360, used as the
        /// guide's z rotation. For example, (-1,0) gives 90 and (1,0) gives 270. A vector pointing
        /// straight up would give 360, which is folded to 0.
        /// </summary>
        private float CalCurAngle(Vector3 vec3)
        {
            Vector3 vector = new Vector3(0f, 1f, 0f);
            float num = this.Angle_360(vector, new Vector2(vec3.x, vec3.y));
            if (num >= 360f)
            {
                return 0f;
            }
            return num;
        }

        /// <summary>
        /// obj[0] and obj[1] must be boxed floats (horizontal, vertical); any other type makes the
        /// unboxing cast throw.
        /// </summary>
        private void CursorMove(params object[] obj)
        {
            this.joystickMoving = (((float) obj[0]) != 0f) || (((float) obj[1]) != 0f);
            this.JoyStickMoveIcon((float) obj[0], (float) obj[1], false);
        }

        /// <summary>
        /// Adds the raw mouse axes to the map position, then warps the OS cursor back to startDrag.
        /// </summary>
        private void DragCurrentMap()
        {
            RectTransform gameMap = this.m_WholeMap.GameMap.rectTransform;
            gameMap.localPosition += new Vector3(Input.GetAxisRaw("mouse x"), Input.GetAxisRaw("mouse y"), 0f);
            SetCursorPos(this.startDrag.x, this.startDrag.y);
        }

        private void DragCurrentMapBegin()
        {
            if (this.m_WholeMap == null)
            {
                return;
            }
        }

        /// <summary>
        /// Bounds keep the mask covered. Left is -w + pivot.x*w + mask.x/2 and Right is pivot.x*w -
        /// mask.x/2. For example, w 2000, pivot 0.5 and mask 800 give -600..600. A map narrower
        /// than the mask inverts them: w 600 gives Left 100 and Right -100. The vertical bounds
        /// follow the same rule.
        /// </summary>
        private void FreshLimitValue(Vector2 sizeDelta)
        {
            this.m_LimitedXaxis_Left = ((-1f * sizeDelta.x) + (this.m_WholeMap.GameMap.rectTransform.pivot.x * sizeDelta.x)) + (this.m_WholeMap.MaskSize.x / 2f);
            this.m_LimitedXaxis_Right = (this.m_WholeMap.GameMap.rectTransform.pivot.x * sizeDelta.x) - (this.m_WholeMap.MaskSize.x / 2f);
            this.m_LimitedYaxis_Up = (this.m_WholeMap.GameMap.rectTransform.pivot.y * sizeDelta.y) - (this.m_WholeMap.MaskSize.y / 2f);
            this.m_LimitedYaxis_Down = ((-1f * sizeDelta.y) + (this.m_WholeMap.GameMap.rectTransform.pivot.y * sizeDelta.y)) + (this.m_WholeMap.MaskSize.y / 2f);
        }

        /// <summary>
        /// Aims at the dungeon player icon while AheadToDungeonMap is active and at the world
        /// player icon otherwise. The guide is shown only when GuideActive holds, and it is then
        /// placed and rotated toward the aim.
        /// </summary>
        private void FreshPlayerGuide()
        {
            if (this.m_WholeMap.AheadToDungeonMap.activeSelf)
            {
                this.m_AimingPos = this.IconPosInCurrentTrans(this.m_WholeMap.DungeonPlayerIconPos);
            }
            else
            {
                this.m_AimingPos = this.IconPosInCurrentTrans(this.m_WholeMap.playerIconPos);
            }
            this.m_PlayerGuide.gameObject.SetActive(this.GuideActive());
            if (this.m_PlayerGuide.gameObject.activeSelf)
            {
                this.m_PlayerGuide.rectTransform.localPosition = this.GetNewGuidePos();
                this.m_PlayerGuide.rectTransform.localEulerAngles = new Vector3(0f, 0f, this.CalCurAngle(this.m_AimingPos));
            }
        }

        /// <summary>
        /// The active icon is the mouse icon when that is active and the joystick icon otherwise.
        /// The two methods below pick the matching detail text and text parent by the same test.
        /// </summary>
        public Image GetActiveIcon()
        {
            return (!this.m_MouseIcon.gameObject.activeSelf ? this.m_JoyStickeIcon : this.m_MouseIcon);
        }

        private MapHoverDetail GetActiveText()
        {
            return (!this.m_MouseIcon.gameObject.activeSelf ? this.m_JoyStickDetails : this.m_MouseDetails);
        }

        private GameObject GetActiveTextParent()
        {
            return (!this.m_MouseIcon.gameObject.activeSelf ? this.JoyStickDetailParent : this.mouseDetailParent);
        }

        /// <summary>
        /// Returns the player icon in this component's space when asked, otherwise the active
        /// cursor icon's local position.
        /// </summary>
        private Vector3 GetClickPos(bool isPlayerIconPos)
        {
            if (isPlayerIconPos)
            {
                return this.IconPosInCurrentTrans(this.m_WholeMap.playerIconPos);
            }
            return this.GetActiveIcon().rectTransform.localPosition;
        }

        /// <summary>
        /// Clamps m_AimingPos into the mask rectangle shrunk by 50 on each side, so the arrow sits
        /// just inside the edge nearest the target. For example, a mask centred at 0 with width 800
        /// allows x from -350 to 350, so an aim x of 900 becomes 350.
        /// </summary>
        private Vector3 GetNewGuidePos()
        {
            float num = (this.m_WholeMap.MaskPos.x - (this.m_WholeMap.MaskSize.x / 2f)) + 50f;
            float num2 = (this.m_WholeMap.MaskPos.y - (this.m_WholeMap.MaskSize.y / 2f)) + 50f;
            float num3 = (this.m_WholeMap.MaskPos.x + (this.m_WholeMap.MaskSize.x / 2f)) - 50f;
            float num4 = (this.m_WholeMap.MaskPos.y + (this.m_WholeMap.MaskSize.y / 2f)) - 50f;
            float x = 0f;
            float y = 0f;
            if (this.m_AimingPos.x < num)
            {
                x = num;
            }
            else if (this.m_AimingPos.x > num3)
            {
                x = num3;
            }
            else
            {
                x = this.m_AimingPos.x;
            }
            if (this.m_AimingPos.y < num2)
            {
                y = num2;
            }
            else if (this.m_AimingPos.y > num4)
            {
                y = num4;
            }
            else
            {
                y = this.m_AimingPos.y;
            }
            return new Vector2(x, y);
        }

        /// <summary>
        /// Maps a point from the map rect's local space to this component's local space through
        /// world space, so the result follows map pan and scale.
        /// </summary>
        private Vector3 IconPosInCurrentTrans(Vector3 pos)
        {
            Vector3 position = this.m_WholeMap.GameMap.rectTransform.TransformPoint(pos);
            return base.transform.InverseTransformPoint(position);
        }

        /// <summary>
        /// A positive cross-product z means 'to' lies counterclockwise of 'from', and the 0..180
        /// angle is returned. Otherwise the result is 360 minus that angle, so parallel vectors
        /// give 360.
        /// </summary>
        private float Angle_360(Vector3 from, Vector3 to)
        {
            if (Vector3.Cross(from, to).z > 0f)
            {
                return Vector3.Angle(from, to);
            }
            return (360f - Vector3.Angle(from, to));
        }

        /// <summary>
        /// True only while the map is open and the aim point lies outside the mask rectangle on any
        /// side. These are the mask's own edges, without the 50 margin.
        /// </summary>
        private bool GuideActive()
        {
            return this.m_WholeMap.MapOpened && ((this.m_AimingPos.x < (this.m_WholeMap.MaskPos.x - (this.m_WholeMap.MaskSize.x / 2f))) || (this.m_AimingPos.x > (this.m_WholeMap.MaskPos.x + (this.m_WholeMap.MaskSize.x / 2f))) || (this.m_AimingPos.y < (this.m_WholeMap.MaskPos.y - (this.m_WholeMap.MaskSize.y / 2f))) || (this.m_AimingPos.y > (this.m_WholeMap.MaskPos.y + (this.m_WholeMap.MaskSize.y / 2f))));
        }

        /// <summary>
        /// Moves the joystick icon by (h, v). With trueMove false the step is scaled by 800 times
        /// fixedDeltaTime; with trueMove true it is used as a raw offset. A correction then pans
        /// the map and pulls the icon back, so the icon stays put while the map can still scroll.
        /// It leaves centre only once the map reaches a bound.
        /// </summary>
        private void JoyStickMoveIcon(float h, float v, bool trueMove = false)
        {
            Vector3 localPosition = this.m_JoyStickeIcon.rectTransform.localPosition;
            Vector3 vector2 = this.m_WholeMap.GameMap.rectTransform.localPosition;
            this.FreshLimitValue(this.m_WholeMap.GameMap.rectTransform.sizeDelta);
            float x = h * (trueMove ? 1f : (Time.fixedDeltaTime * 800f));
            float y = v * (trueMove ? 1f : (Time.fixedDeltaTime * 800f));
            Vector3 vector3 = localPosition + new Vector3(x, y, 0f);
            Vector3 zero = Vector3.zero;
            // Example: map x is 0, Left is -600 and the icon moves to 20. The room is 600, which
            // is at least 20, so the map shifts -20 and the icon returns to 0. With the map at
            // -590 the room is only 10, so the map stops at -600 and the icon keeps x 10.
            if (vector3.x > 0f)
            {
                float num5 = vector2.x - this.m_LimitedXaxis_Left;
                if (num5 >= vector3.x)
                {
                    zero -= new Vector3(vector3.x, 0f);
                }
                else
                {
                    zero -= new Vector3(num5, 0f);
                }
            }
            else
            {
                float num6 = this.m_LimitedXaxis_Right - vector2.x;
                if (num6 >= -vector3.x)
                {
                    zero -= new Vector3(vector3.x, 0f);
                }
                else
                {
                    zero += new Vector3(num6, 0f);
                }
            }
            if (vector3.y > 0f)
            {
                float num7 = vector2.y - this.m_LimitedYaxis_Down;
                if (num7 >= vector3.y)
                {
                    zero -= new Vector3(0f, vector3.y);
                }
                else
                {
                    zero -= new Vector3(0f, num7);
                }
            }
            else
            {
                float num8 = this.m_LimitedYaxis_Up - vector2.y;
                if (num8 >= -vector3.y)
                {
                    zero -= new Vector3(0f, vector3.y);
                }
                else
                {
                    zero += new Vector3(0f, num8);
                }
            }
            // The icon is clamped to the mask rectangle before the correction is added. Map and
            // icon then receive the same correction.
            vector3 = new Vector2(Mathf.Clamp(vector3.x, this.m_WholeMap.MaskPos.x - (this.m_WholeMap.MaskSize.x / 2f), this.m_WholeMap.MaskPos.x + (this.m_WholeMap.MaskSize.x / 2f)), Mathf.Clamp(vector3.y, this.m_WholeMap.MaskPos.y - (this.m_WholeMap.MaskSize.y / 2f), this.m_WholeMap.MaskPos.y + (this.m_WholeMap.MaskSize.y / 2f)));
            this.m_JoyStickeIcon.rectTransform.localPosition = vector3 + zero;
            this.m_WholeMap.GameMap.rectTransform.localPosition = vector2 + zero;
        }

        /// <summary>
        /// LateUpdate runs after every Update, so the guide uses the map position after this
        /// frame's panning.
        /// </summary>
        private void LateUpdate()
        {
            this.FreshPlayerGuide();
        }

        /// <summary>
        /// Does nothing in the scene named "Main". Elsewhere it calls AheadDungeonMap when
        /// AheadToDungeonMap is active and BackWorldMap otherwise.
        /// </summary>
        private void MapAhead(params object[] o)
        {
            if (Module<ScenarioModule>.Self.CurSceneCfg.sceneName != "Main")
            {
                if (this.m_WholeMap.AheadToDungeonMap.activeSelf)
                {
                    this.m_WholeMap.AheadDungeonMap();
                }
                else
                {
                    this.m_WholeMap.BackWorldMap();
                }
            }
        }

        /// <summary>
        /// obj[0] must be a boxed bool. A press inside the map starts a drag and records the OS
        /// cursor. A release during a drag ends it and warps the cursor back to the recorded point.
        /// </summary>
        private void MapDrag(params object[] obj)
        {
            bool flag = (bool) obj[0];
            if (flag && this.m_WholeMap.CheckMouseDragInsideMap())
            {
                this.isDrag = flag;
                UIStateComm.Instance.SetCursorInvisableButNotLocked(false);
                GetCursorPos(out this.startDrag);
            }
            else if (this.isDrag)
            {
                this.isDrag = flag;
                SetCursorPos(this.startDrag.x, this.startDrag.y);
                UIStateComm.Instance.SetCursorInvisableButNotLocked(true);
            }
        }

        /// <summary>
        /// obj[0] must be a boxed float. Scale changes by five times it; for example, 0.1 adds 0.5.
        /// </summary>
        private void MapZoom(params object[] obj)
        {
            if (this.m_WholeMap != null)
            {
                WholeMapViewer viewer = this.m_WholeMap;
                WholeMapViewer mMap = this.m_WholeMap;
                float num = mMap.Scale + (((float) obj[0]) * 5f);
                mMap.Scale = num;
                viewer.Scale = num;
            }
        }

        /// <summary>
        /// Win32 calls that set and read the OS cursor in screen pixels. They are used to pin the
        /// pointer during a mouse drag.
        /// </summary>
        [DllImport("User32", EntryPoint="SetCursorPos")]
        private static extern bool SetCursorPos(int x, int y);
        [DllImport("User32", EntryPoint="GetCursorPos")]
        private static extern bool GetCursorPos(out POINT pt);
        /// <summary>
        /// Converts mouse pixels to UI units. It subtracts the screen centre, then scales by canvas
        /// size over screen size. For example, on a 1280x720 screen with a 1920x1080 canvas, a
        /// mouse at (1280,360) gives the offset (640,0), which scaled by 1.5 becomes (960,0).
        /// </summary>
        private void MoveMouseIcon()
        {
            this.m_MouseIcon.rectTransform.localPosition = Input.mousePosition - new Vector3(((float) Screen.width) / 2f, ((float) Screen.height) / 2f);
            Vector3 localPosition = this.m_MouseIcon.rectTransform.localPosition;
            float num = this.ScreenSize.x / ((float) Screen.width);
            float num2 = this.ScreenSize.y / ((float) Screen.height);
            this.m_MouseIcon.rectTransform.localPosition = new Vector3(localPosition.x * num, localPosition.y * num2, 0f);
        }

        /// <summary>
        /// Removes the same five message handlers and the device listener that OnEnable added.
        /// </summary>
        private void OnDisable()
        {
            MessageManager.Instance.Unsubscribe("UIOtherMarkMap", new Action<object[]>(this.SetMarkIcon));
            MessageManager.Instance.Unsubscribe("UIOtherMapAhead", new Action<object[]>(this.MapAhead));
            MessageManager.Instance.Unsubscribe("UIOtherMapCursor", new Action<object[]>(this.CursorMove));
            MessageManager.Instance.Unsubscribe("UIOtherMapZoom", new Action<object[]>(this.MapZoom));
            MessageManager.Instance.Unsubscribe("UIOtherMapDrag", new Action<object[]>(this.MapDrag));
            Singleton<InputDeviceDetector>.Instance.OnDeviceChanged -= new Action<InputDevice>(this.SetJoyStickState);
        }

        /// <summary>
        /// Clears auto-return and drag state. It shows the icon for the current device before
        /// listening for device changes, and centres both icons. It records the cursor position and
        /// runs Update once, so the map is clamped and icons are placed without waiting a frame.
        /// </summary>
        private void OnEnable()
        {
            this.m_AutoReturn = false;
            this.isDrag = false;
            this.SetJoyStickState(Singleton<InputDeviceDetector>.Instance.CurDevice);
            Singleton<InputDeviceDetector>.Instance.OnDeviceChanged += new Action<InputDevice>(this.SetJoyStickState);
            this.m_MouseIcon.gameObject.transform.localPosition = Vector3.zero;
            this.m_JoyStickeIcon.gameObject.transform.localPosition = Vector3.zero;
            MessageManager.Instance.Subscribe("UIOtherMarkMap", new Action<object[]>(this.SetMarkIcon));
            MessageManager.Instance.Subscribe("UIOtherMapAhead", new Action<object[]>(this.MapAhead));
            MessageManager.Instance.Subscribe("UIOtherMapCursor", new Action<object[]>(this.CursorMove));
            MessageManager.Instance.Subscribe("UIOtherMapZoom", new Action<object[]>(this.MapZoom));
            MessageManager.Instance.Subscribe("UIOtherMapDrag", new Action<object[]>(this.MapDrag));
            GetCursorPos(out this.startDrag);
            this.Update();
        }

        /// <summary>
        /// Clamps the map position into the pan bounds on each axis.
        /// </summary>
        public void ResetMapPosIfOut()
        {
            RectTransform gameMap = this.m_WholeMap.GameMap.rectTransform;
            this.FreshLimitValue(gameMap.sizeDelta);
            Vector3 localPosition = gameMap.localPosition;
            if (localPosition.x >= this.m_LimitedXaxis_Right)
            {
                localPosition.x = this.m_LimitedXaxis_Right;
            }
            if (localPosition.x <= this.m_LimitedXaxis_Left)
            {
                localPosition.x = this.m_LimitedXaxis_Left;
            }
            if (localPosition.y >= this.m_LimitedYaxis_Up)
            {
                localPosition.y = this.m_LimitedYaxis_Up;
            }
            if (localPosition.y <= this.m_LimitedYaxis_Down)
            {
                localPosition.y = this.m_LimitedYaxis_Down;
            }
            // When the map is narrower than the mask, Left exceeds Right and both clamps fire, so
            // the map is centred between them. For example, Left 100 and Right -100 give x 0.
            if ((localPosition.x >= this.m_LimitedXaxis_Right) && (localPosition.x <= this.m_LimitedXaxis_Left))
            {
                localPosition.x = (this.m_LimitedXaxis_Right + this.m_LimitedXaxis_Left) / 2f;
            }
            if ((localPosition.y >= this.m_LimitedYaxis_Up) && (localPosition.y <= this.m_LimitedYaxis_Down))
            {
                localPosition.y = (this.m_LimitedYaxis_Up + this.m_LimitedYaxis_Down) / 2f;
            }
            gameMap.localPosition = localPosition;
        }

        /// <summary>
        /// Auto-return starts only when the map position plus the aim has length 400 or more.
        /// AutoMove ends it below 35.
        /// </summary>
        private void ReturnOriPos()
        {
            this.m_AimingPos = this.IconPosInCurrentTrans(this.m_WholeMap.playerIconPos);
            if ((this.m_WholeMap.GameMap.rectTransform.localPosition + this.m_AimingPos).magnitude >= 400f)
            {
                this.m_AutoReturn = true;
            }
        }

        /// <summary>
        /// An Xbox or PS4 device shows the joystick icon and mouse/keyboard shows the mouse icon;
        /// any other device hides both. Every device except mouse/keyboard also recentres the
        /// joystick icon.
        /// </summary>
        private void SetJoyStickState(InputDevice inputdevice)
        {
            bool flag = inputdevice == InputDevice.XboxJoystick;
            bool flag2 = inputdevice == InputDevice.Ps4Joystick;
            bool flag3 = inputdevice == InputDevice.MouseKeyboard;
            this.m_JoyStickeIcon.gameObject.SetActive(flag || flag2);
            this.m_MouseIcon.gameObject.SetActive(flag3);
            if (inputdevice != InputDevice.MouseKeyboard)
            {
                this.m_JoyStickeIcon.rectTransform.localPosition = Vector2.zero;
            }
        }

        /// <summary>
        /// o[0] true means a press, which records the mouse position. On release, the mark is
        /// placed with the active icon only if the mouse moved less than one pixel, so drags never
        /// mark.
        /// </summary>
        private void SetMarkIcon(params object[] o)
        {
            bool flag = (bool) o[0];
            if (flag)
            {
                this.clickDownRecord = Input.mousePosition;
            }
            else if (Vector3.Distance(this.clickDownRecord, Input.mousePosition) < 1f)
            {
                this.m_WholeMap.SetMarkIcon(this.GetActiveIcon());
            }
        }

        private void Start()
        {
        }

        /// <summary>
        /// Clamping comes after auto-return and drag, so any panning done this frame is bounded
        /// before details are read.
        /// </summary>
        private void Update()
        {
            if (this.m_AutoReturn)
            {
                this.AutoMove(this.m_AimingPos);
            }
            if (this.isDrag)
            {
                this.DragCurrentMap();
            }
            this.MoveMouseIcon();
            this.ResetMapPosIfOut();
            this.m_WholeMap.ShowDetails(this.GetActiveIcon(), this.GetActiveText(), this.isDrag, out this.targetJoystickAim);
            // Skipped when the device is mouse/keyboard or the stick is moving. Otherwise the
            // joystick icon moves 40% of the remaining aim offset each frame as a raw offset, so
            // it eases toward the target.
            if (!((Singleton<InputDeviceDetector>.Instance.CurDevice == InputDevice.MouseKeyboard) || this.joystickMoving))
            {
                this.JoyStickMoveIcon(this.targetJoystickAim.x * 0.4f, this.targetJoystickAim.y * 0.4f, true);
            }
        }

        /// <summary>
        /// Size of the UIStateComm rect, which MoveMouseIcon treats as the UI size in units.
        /// </summary>
        private Vector2 ScreenSize
        {
            get
            {
                return UIStateComm.Instance.GetComponent<RectTransform>().sizeDelta;
            }
        }

        /// <summary>
        /// Two ints laid out to match the Win32 POINT that GetCursorPos fills.
        /// </summary>
        public struct POINT
        {
            public int x;
            public int y;
        }
    }
}
