/*
 * Maps a world position into canvas units with the origin at the canvas centre, and tests whether
 * such a point lies inside the canvas; both methods fetch the canvas RectTransform from
 * UIStateComm on first use and keep it in one shared static field.
 */
using Cyrivan.UISystemNs;
using UnityEngine;

namespace Cyrivan.MiniGameNs
{
    public class MiniGameUITools
    {
        private static RectTransform Canvas;
        public static Vector3 ConverWorldPosToUI(Vector3 pos)
        {
            if (Canvas == null)
                Canvas = UIStateComm.Instance.canvas.transform.GetComponent<RectTransform>();
            Vector3 tmp = Camera.main.WorldToScreenPoint(pos);
            // The screen point is normalised to 0..1 per axis, scaled by the canvas size, then
            // shifted by half of it, so the screen centre comes out as (0,0).
            Vector3 tmp1 = new Vector3(tmp.x / Screen.width, tmp.y / Screen.height, 0);
            Vector2 tmp2 = new Vector2(Canvas.sizeDelta.x * tmp1.x, Canvas.sizeDelta.y * tmp1.y);
            Vector3 tmp3 = new Vector3(tmp2.x - Canvas.sizeDelta.x / 2, tmp2.y - Canvas.sizeDelta.y / 2);
            return tmp3;
        }
        public static bool IsOnUI(Vector3 Pos)
        {
            if (Canvas == null)
                Canvas = UIStateComm.Instance.canvas.transform.GetComponent<RectTransform>();
            float X = Mathf.Abs(Pos.x);
            float Y = Mathf.Abs(Pos.y);
            if (X > Canvas.sizeDelta.x / 2 || Y > Canvas.sizeDelta.y / 2)
            {
                return false;
            }
            return true;
        }
    }
}
