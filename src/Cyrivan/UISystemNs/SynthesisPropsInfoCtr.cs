using Cyrivan.CompoundSystem;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs.Grid;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The materials a recipe needs for times crafts: each one's picture, name, and how many the
    /// player has of how many are needed. No recipe hides them all.
    /// </summary>
    public class SynthesisPropsInfoCtr : MonoBehaviour
    {
        [SerializeField]
        GridIconWithNumAndName[] props;

        public void SetProps(CompoundItem item, int times = 1)
        {
            ItemObject[] needs = item == null ? new ItemObject[0] : new ItemObject[] { item.RequireItem1, item.RequireItem2, item.RequireItem3 };
            for (int i = 0; i < props.Length; i++)
            {
                ItemObject need = i < needs.Length ? needs[i] : null;
                props[i].gameObject.SetActive(need != null);
                if (need == null)
                {
                    continue;
                }
                props[i].SetImage(UIUtils.GetSpriteByPath(need.ItemBase.IconPath));
                props[i].targetName.text = need.ItemBase.Name;
                props[i].num.text = Module<Player>.Self.bag.GetItemCount(need.ItemDataId) + "/" + need.Number * times;
            }
        }
    }
}
