using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// A list shown as one copy of prefab per entry under parent. FreshList drops the old copies
    /// and makes the new ones in order, handing each to InstantieListObj to fill.
    /// </summary>
    public abstract class UIAsyncLoadDynamic<T> : MonoBehaviour
    {
        [SerializeField]
        protected GameObject prefab;
        [SerializeField]
        protected Transform parent;

        protected List<T> infos = new List<T>();
        protected List<GameObject> listObjs = new List<GameObject>();

        public virtual void FreshList(List<T> infos)
        {
            for (int i = 0; i < listObjs.Count; i++)
            {
                Destroy(listObjs[i]);
            }
            listObjs.Clear();
            this.infos = infos;
            for (int i = 0; i < infos.Count; i++)
            {
                GameObject obj = Instantiate(prefab, parent, false);
                obj.SetActive(true);
                listObjs.Add(obj);
                InstantieListObj(i, obj);
            }
        }

        /// <summary>
        /// Nothing to do each frame here; a list that follows a scroll bar does it in its own.
        /// </summary>
        protected virtual void Update()
        {
        }

        protected abstract void InstantieListObj(int index, GameObject obj);
    }
}
