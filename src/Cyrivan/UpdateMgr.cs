/*
 * Calls Update on each registered object in registration order each time its own Update runs,
 * which SingletonRunner does every frame.
 */
using System.Collections.Generic;

namespace Cyrivan
{
    public class UpdateMgr : Singleton<UpdateMgr> {

        List<IUpdatabele> mList = new List<IUpdatabele>(10);

        public void Register(IUpdatabele updatable)
        {
            mList.Add(updatable);
        }

        public void Unregister(IUpdatabele updatable)
        {
            mList.Remove(updatable);
        }

        public void Clear()
        {
            mList.Clear();
        }

        public void Update()
        {
            // Count is read again each step, so objects registered during the loop are updated in
            // the same pass.
            for (int i = 0; i < mList.Count; ++i ) { 
                mList[i].Update();
            }
        }
    }
}
