/*
 * Archivable module that keeps one LimitInfo per portal id: the limit text and, while the portal
 * is loaded, a reference to it. Portals register on Awake. A new id stores the portal's own text,
 * and a known id gets the saved text pushed onto it. SetLimitText updates the text and the live
 * portal if there is one. Only id and text are saved, so the portal reference is set again on
 * registration and is cleared when its scenario is deactivated.
 */
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using UnityEngine;
using System.IO;
using Cyrivan;

namespace Cyrivan.PortalNs
{
    public class LimitInfo : IScenarioObject
    {
        public int id;
        public string limitText;
        public IPortal portal;

        void IScenarioObject.OnScenarioNameChanged(string sceneName)
        {
        }


        void IScenarioObject.OnPos(Vector3 pos)
        {
        }

        void IScenarioObject.OnScenarioActivate(bool active)
        {
            if (!active)
            {
                // Dropping the reference stops later SetLimitText calls from reaching a portal
                // whose scenario is inactive; the next Register attaches it again.
                portal = null;
            }
        }
    }

    public class PortalModule : ListScenarioObjectArchivableModule<PortalModule, LimitInfo>
    {
        private LimitInfo GetInfo(int id)
        {
            // Linear search that returns the first entry with this id, or null.
            return Find((LimitInfo obj) =>
            {
                if (obj.id == id)
                {
                    return true;
                }

                return false;
            });
        }

        public LimitInfo Register(IPortal portal)
        {
            var info = GetInfo(portal.GetPortalId());
            // First registration for this id stores the portal's own text. Register returns null
            // on every path, since info is null here.
            if (info == null)
            {
                Add(new LimitInfo
                {
                    id = portal.GetPortalId(),
                    limitText = portal.GetLimitText(),
                    portal = portal,
                });

                return info;
            }

            // A live portal already holds this id, so the second portal with the same id is not
            // attached and gets no saved text.
            if (info.portal != null)
            {
                return null;
            }

            // Reattaches after a load or a scene change and replaces the portal's serialized text
            // with the saved one.
            info.portal = portal;
            info.portal.SetLimitText(info.limitText);
            return null;
        }


        public void SetLimitText(int portalId, string text)
        {
            Debug.Log("设置Portal " + portalId + " 的限制信息为 [" + text + "]");
            var info = GetInfo(portalId);
            // Text can be set before any portal with this id exists; it is stored and applied when
            // that portal registers.
            if (info == null)
            {
                info = new LimitInfo
                {
                    id = portalId,
                    limitText = text
                };
                Add(info);
            }
            else
            {
                info.limitText = text;
            }

            if (info.portal != null)
            {
                info.portal.SetLimitText(text);
            }
        }

        protected override void SerializeItem(LimitInfo item, BinaryWriter w)
        {
            // Writes the id, then the text; DeserializeItem must read them in this same order.
            w.Write(item.id);
            IO.WriteNullableString(w, item.limitText);
        }

        protected override void DestroyItem(LimitInfo item)
        {
        }

        protected override LimitInfo DeserializeItem(BinaryReader r)
        {
            int id = r.ReadInt32();
            string text = IO.ReadNullableString(r);
            // The portal stays null until a Portal with this id registers.
            var info = new LimitInfo
            {
                id = id,
                limitText = text
            };

            return info;
        }
    }
}
