/*
 * Hosts one GameObject whose Update drives UpdateMgr each frame; destroying it calls Destroy on
 * each registered object, then empties both managers' lists.
 */
using UnityEngine;

namespace Cyrivan
{
    public class SingletonRunner : MonoBehaviour {

        static SingletonRunner self = null;

        void Update()
        {
            Singleton<UpdateMgr>.Instance.Update();
        }

        void OnDestroy()
        {
            Singleton<DestroyMgr>.Instance.Destroy();
            Singleton<DestroyMgr>.Instance.Clear();   
            Singleton<UpdateMgr>.Instance.Clear();
        }

        public static void Launch()
        {
            self = new GameObject("SingletonRunner").AddComponent<SingletonRunner>();
        }

        public static void Terminate()
        {
            // Destroying the object triggers OnDestroy, which does the cleanup.
            GameObject.Destroy(self.gameObject);
            self = null;
        }

    }
}
