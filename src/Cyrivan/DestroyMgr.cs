/*
 * Keeps objects that get Destroy called in registration order; a duplicate registration is called
 * once per entry, and Unregister removes one entry at a time.
 */
using System.Collections.Generic;

namespace Cyrivan
{
    public class DestroyMgr : Singleton<DestroyMgr> {

        List<IDestroyable> mList = new List<IDestroyable>(10);

        public void Register(IDestroyable destroyable)
        {
            mList.Add(destroyable);
        }

        public void Unregister(IDestroyable destroyable)
        {
            mList.Remove(destroyable);
        }

        public void Clear()
        {
            mList.Clear();
        }

        public void Destroy()
        {
            mList.ForEach(item => { item.Destroy(); });
        }
    }
}
