using UnityEngine;

namespace CydaLin.Tween
{
    /// <summary>
    /// Blends a colour property of one material of a renderer from `from` to `to` as its tweener
    /// runs.
    /// </summary>
    public class TweenMaterialColor : MonoBehaviour
    {
        public Tweener tweener;
        public MaterialProperty property = new MaterialProperty();
        public Color from;
        public Color to;

        public void OnTween(float time)
        {
            if (property.renderer == null)
                return;
            var materials = property.renderer.materials;
            if (property.materialIndex < materials.Length)
                materials[property.materialIndex].SetColor(property.propertyName, Color.Lerp(from, to, time));
        }
    }
}
