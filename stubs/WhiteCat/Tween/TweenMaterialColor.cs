// Stand-in for WhiteCat's TweenMaterialColor: blends a colour property of one material of a
// renderer from `from` to `to`.
using UnityEngine;

namespace WhiteCat.Tween
{
    public class TweenMaterialColor : TweenBase
    {
        public MaterialProperty property = new MaterialProperty();
        public Color from = Color.black;
        public Color to = Color.white;

        public override void OnTween(float factor)
        {
            if (property.renderer == null)
                return;
            var materials = property.renderer.materials;
            if (property.materialIndex < materials.Length)
                materials[property.materialIndex].SetColor(property.propertyName, Color.Lerp(from, to, factor));
        }
    }
}
