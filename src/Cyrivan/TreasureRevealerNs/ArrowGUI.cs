using UnityEngine;

namespace Cyrivan.TreasureRevealerNs
{
    /// <summary>
    /// Draws an arrow toward the target in OnGUI: over the target while it is on screen, at the
    /// screen edge pointing toward it otherwise; nothing beyond maxDistance.
    /// </summary>
    public class ArrowGUI
    {
        const float Size = 32;

        public Texture textureInScreen;
        public Texture textureOutScreen;
        public float maxDistance;
        public Transform target;

        public void OnGUI()
        {
            Camera cam = Camera.main;
            if (target == null || cam == null)
            {
                return;
            }
            Vector3 toTarget = target.position - cam.transform.position;
            if (toTarget.magnitude > maxDistance)
            {
                return;
            }
            Vector3 sp = cam.WorldToScreenPoint(target.position);
            bool inScreen = sp.z > 0 && sp.x >= 0 && sp.x <= Screen.width && sp.y >= 0 && sp.y <= Screen.height;
            if (!inScreen)
            {
                if (sp.z < 0)
                {
                    sp = -sp;
                }
                sp.x = Mathf.Clamp(sp.x, Size, Screen.width - Size);
                sp.y = Mathf.Clamp(sp.y, Size, Screen.height - Size);
            }
            Texture tex = inScreen ? textureInScreen : textureOutScreen;
            if (tex != null)
            {
                GUI.DrawTexture(new Rect(sp.x - Size / 2, Screen.height - sp.y - Size / 2, Size, Size), tex);
            }
        }
    }
}
