/*
 * Singleton that keeps the registered modules and drives their lifecycle. Register appends the
 * modules, checks that every required module type is present, then orders them by dependency
 * depth. Load queues them on AsyncLoader, and Init and CustomEvent walk them front to back.
 * Terminate and Release walk back to front, and Release also empties the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.ModuleNs
{
    public class ModuleMgr : Singleton<ModuleMgr>
    {
        private List<IModule> modules = new List<IModule>(10);

        public bool Register(IModule[] module)
        {    
            // The modules are added before the check, so on failure they stay in the list
            // unsorted.
            modules.AddRange(module);
            if (!CheckRequire())
                return false;
			
            Sort();
            return true;
        }

        bool CheckRequire()
        {
            foreach (IModule m in modules)
            {
                Type[] requires = RequireTree.GetRequires(m.GetType());
                if (requires != null && requires.Length > 0)
                {
                    for (int i = 0; i < requires.Length; ++i)
                    {
                        // The match is on the exact type, so a subclass of a required type does
                        // not satisfy it.
                        if (!modules.Exists((IModule _m) => { if (_m.GetType() == requires[i]) return true; return false; }))
                        {
                            Debug.LogError("module:<color=red>" + m.GetType() + "</color> required not existed module:<color=red>" + requires[i] + "</color>");
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        void Sort()
        {
            RequireTree treeReq = new RequireTree();
            // If the tree fails to initialise, the list keeps its registration order and Register
            // still returns true.
            if (!treeReq.Init(typeof(IModule)))
            {
                Debug.LogError("init module Require tree failed");
                return;
            }

            // The sort is by descending depth, so a depth-2 module comes before a depth-0 one.
            // List.Sort is not stable, so modules of equal depth may end up in any order.
            modules.Sort((IModule item1, IModule item2) =>
                {
                    int depth1 = treeReq.GetDepth(item1.GetType());
                    int depth2 = treeReq.GetDepth(item2.GetType());
                    if (depth1 > depth2) return -1;
                    if (depth1 < depth2) return 1;
                    return 0;
                });
        }

        public void Print()
        {
        }

        public void Load()
        {
            // Any earlier queue is cleared so that each module is queued only once per Load.
            Singleton<AsyncLoader>.Instance.Clear();
            foreach (var module in modules)
            {
                Singleton<AsyncLoader>.Instance.Add(module);
            }

            Singleton<AsyncLoader>.Instance.StartLoad();
        }

        public void Init()
        {
            for (int i = 0; i < modules.Count; ++i)
            {
                modules[i].Init();
            }
        }

        public void CustomEvent( object param )
        {
            for (int i = 0; i < modules.Count; ++i)
            {
                modules[i].CustomEvent( param );
            }
        }

        public void Terminate()
        {
            // Back-to-front order tears modules down in the reverse of their Init order.
            for (int i = modules.Count - 1; i >= 0; --i)
            {
                modules[i].Terminate();
            }
        }

        public void Release()
        {
            for (int i = modules.Count - 1; i >= 0; --i)
            {
                modules[i].Release();
            }
            modules.Clear();
        }
    }
}
