using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.NpcRepositoryNs;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The aimed target's info screen: one panel per kind of target (panels, by UIType), the one
    /// of the target shown with its name; Exit leaves the screen.
    /// </summary>
    public class TargetInfoDisplayUITypeMgr : MonoBehaviour
    {
        [SerializeField]
        GameObject[] panels;
        [SerializeField]
        TextMeshProUGUI targetName;

        public void Show(int id, TargetInfoDisplayUIAsset.UIType type)
        {
            for (int i = 0; i < panels.Length; i++)
            {
                panels[i].SetActive(i == (int)type);
            }
            targetName.text = type == TargetInfoDisplayUIAsset.UIType.Npc
                ? TextMgr.GetStr(Module<NpcRepository>.Self.GetNpcData(id).nameID)
                : Module<ItemDataMgr>.Self.GetItemBaseData(id).Name;
        }

        public void Exit()
        {
            UIStateMgr.Instance.PopState();
        }
    }
}
