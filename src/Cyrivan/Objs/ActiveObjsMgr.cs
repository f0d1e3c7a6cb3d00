using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.Objs
{
    /// <summary>
    /// Hides and shows scene objects by name (the main scene's swing while the swing game runs):
    /// an object hidden here is kept, since a hidden object can't be found by name.
    /// </summary>
    public class ActiveObjsMgr : Singleton<ActiveObjsMgr>
    {
        readonly Dictionary<string, GameObject> objs = new Dictionary<string, GameObject>();

        public void Active(string name, bool active)
        {
            GameObject obj;
            if (!objs.TryGetValue(name, out obj) || obj == null)
            {
                obj = GameObject.Find(name);
                if (obj == null)
                {
                    return;
                }
                objs[name] = obj;
            }
            obj.SetActive(active);
        }
    }
}
