using Cyrivan.MapNs;
using Cyrivan.ModuleNs;
using RensaTia;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// A travel point on the transport map: a click (or the confirm key over it) closes the map
    /// and travels there.
    /// </summary>
    public class MapIconInteractTransfer : MonoBehaviour, IPointerClickHandler
    {
        IMap imap;

        public void SetImap(IMap imap)
        {
            this.imap = imap;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            UIStateMgr.Instance.PopState();
            Module<SceneItemManager>.Self.TransferToMapIcon(imap);
        }
    }
}
