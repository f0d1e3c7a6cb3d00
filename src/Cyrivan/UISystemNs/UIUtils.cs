using System;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// How a short tip reads: a plain notice, or a lack (of money, material, room) in red.
    /// </summary>
    public enum TipsLevel
    {
        Normal,
        LackOf,
    }

    /// <summary>
    /// UI helpers: sprites by path, world positions on the canvas, and the short tip lines shown
    /// over every screen (Prefabs/Tips, a canvas of its own with a small and a large line).
    /// </summary>
    public static class UIUtils
    {
        private static RectTransform root;
        private static TextMeshProUGUI tips;
        private static TextMeshProUGUI largeTips;
        private static TaskRunner.TaskObj hideTips;
        private static TaskRunner.TaskObj hideLargeTips;

        /// <summary>
        /// Creates the tips canvas, once; the first tip creates it if the UI has not.
        /// </summary>
        public static void Create()
        {
            if (root != null)
            {
                return;
            }
            root = Object.Instantiate(ResManager.Load("Prefabs/Tips")).GetComponent<RectTransform>();
            tips = root.Find("Tips").GetComponent<TextMeshProUGUI>();
            largeTips = root.Find("LargeTips").GetComponent<TextMeshProUGUI>();
            tips.gameObject.SetActive(false);
            largeTips.gameObject.SetActive(false);
        }

        public static Sprite GetSpriteByPath(this string path)
        {
            return Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// Destroys every object under go (at the end of the frame), keeping go.
        /// </summary>
        public static void ClearChildren(GameObject go)
        {
            GameUtils.ClearChildren(go);
        }

        /// <summary>
        /// A world position as a local position on the canvas (origin at its centre), moved by
        /// offset; seen from the main camera.
        /// </summary>
        public static Vector3 WorldToScreen(Vector3 pos, Vector2 offset)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(pos);
            Create();
            Vector2 size = root.sizeDelta;
            return new Vector3((screen.x / Screen.width - 0.5f) * size.x + offset.x, (screen.y / Screen.height - 0.5f) * size.y + offset.y, 0f);
        }

        public static void ShowTips(TipsLevel level, string text, float time = 2f, bool large = false, Action onEnd = null)
        {
            Show(large, text, level == TipsLevel.LackOf ? Color.red : Color.white, time, onEnd);
        }

        public static void ShowTipsMode2(string text, Color color, float time = 2f)
        {
            Show(false, text, color, time, null);
        }

        public static void ShowLargeTips(string text, float time, Action onEnd)
        {
            Show(true, text, Color.white, time, onEnd);
        }

        /// <summary>
        /// Opens the count picker (Prefabs/NumberSelect) under parent, for itemId from min to max
        /// starting at count; with showTime it also tells how long the count takes, minutesEach
        /// game minutes for one. The caller clears parent when done.
        /// </summary>
        public static void ShowNumberSelectMinMax(int itemId, int min, int max, int count, string title, Action<int> confirm, Action close, GameObject parent, bool showTime, int minutesEach, string name = null)
        {
            GameObject window = GameUtils.AddChild(parent, "Prefabs/NumberSelect");
            window.GetComponent<NumberSelectCtr>().Show(itemId, min, max, count, title, confirm, close, showTime, minutesEach, name);
        }

        /// <summary>
        /// A new tip replaces the one showing; onEnd runs when it hides after time.
        /// </summary>
        private static void Show(bool large, string text, Color color, float time, Action onEnd)
        {
            Create();
            TextMeshProUGUI label = large ? largeTips : tips;
            label.text = text;
            label.color = color;
            label.gameObject.SetActive(true);
            TaskRunner.TaskObj hide = large ? hideLargeTips : hideTips;
            if (hide != null)
            {
                Singleton<TaskRunner>.Instance.CancelTask(hide);
            }
            hide = Singleton<TaskRunner>.Instance.RunDelayTask(time, true, () =>
            {
                label.gameObject.SetActive(false);
                if (onEnd != null)
                {
                    onEnd();
                }
            });
            if (large)
            {
                hideLargeTips = hide;
            }
            else
            {
                hideTips = hide;
            }
        }
    }
}
