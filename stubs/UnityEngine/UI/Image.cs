// Stand-in for Unity's UnityEngine.UI.Image: keeps its sprite and fill amount; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;

        public float fillAmount = 1f;

        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }
}
