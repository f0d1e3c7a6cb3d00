/*
 * Shrinks and turns a mail item as it moves away from the viewport center, which gives the list a
 * carousel look. Start records the item's base layout size and makes the group visible after two
 * frames.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    public class MailScrollAutoScale : MonoBehaviour
    {
        [SerializeField]
        RectTransform viewPoint;
        [SerializeField]
        LayoutElement layout;
        [SerializeField]
        CanvasGroup group;
        float preferredWidth;
        float preferredHeight;
        RectTransform rect;

        IEnumerator Start()
        {
            rect = GetComponent<RectTransform>();
            preferredWidth = layout.preferredWidth;
            preferredHeight = layout.preferredHeight;
            yield return null;
            yield return null;
            group.alpha = 1;
        }

        void LateUpdate()
        {
            // Distance is the larger of the item's x and y offsets in viewport space, and scale
            // falls from 1 to 0.5 as that distance goes from 0 to 1000 units. For example, an
            // offset of 600 gives scale 0.7, 70 percent size and a 54 degree turn. At 1000 or more
            // the item is half size and turned 90 degrees.
            Vector3 l = viewPoint.InverseTransformPoint(rect.position);
            float len = Mathf.Max(Mathf.Abs(l.x), Mathf.Abs(l.y));
            float ratio = len / 2000f;
            float scale = Mathf.Clamp(1f - ratio, 0.5f, 1f);
            layout.preferredWidth = scale * preferredWidth;
            layout.preferredHeight = scale * preferredHeight;
            transform.localEulerAngles = new Vector3(0, (1f - scale) * 180f, 0);
        }
    }
}
