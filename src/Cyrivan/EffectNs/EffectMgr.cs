using System.Collections.Generic;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.EffectNs
{
    /// <summary>
    /// Makes effects (particle prefabs) by their Effect table id, at a point or on an object. An
    /// unknown id makes nothing and gives null; a life time above 0 destroys the effect after it.
    /// </summary>
    public class EffectMgr : Module<EffectMgr>
    {
        List<EffectData> datas;

        protected override void OnLoad()
        {
            base.OnLoad();
            datas = DbReader.Read<EffectData>(LocalDb.cur.ReadFullTable("Effect"), 20);
        }

        public GameObject Create(Vector3 pos, int id, float lifeTime = 0f, float angle = 0f)
        {
            GameObject effect = Create(id, lifeTime);
            if (effect != null)
            {
                effect.transform.position = pos;
                effect.transform.rotation = Quaternion.Euler(0f, angle, 0f);
            }
            return effect;
        }

        /// <summary>
        /// A following effect becomes the target's child; otherwise it only starts where the target is.
        /// </summary>
        public GameObject Create(Transform target, int id, float lifeTime, bool follow)
        {
            GameObject effect = Create(id, lifeTime);
            if (effect != null)
            {
                if (follow)
                {
                    effect.transform.SetParent(target, false);
                }
                else
                {
                    effect.transform.position = target.position;
                }
            }
            return effect;
        }

        public void Destroy(GameObject effect)
        {
            Object.Destroy(effect);
        }

        GameObject Create(int id, float lifeTime)
        {
            EffectData data = datas.Find(d => d.id == id);
            if (data == null)
            {
                Debug.LogWarning("effect id not exist: " + id);
                return null;
            }
            GameObject effect = Object.Instantiate(Resources.Load<GameObject>(data.path));
            effect.name = id.ToString();
            if (lifeTime > 0f)
            {
                Object.Destroy(effect, lifeTime);
            }
            return effect;
        }
    }
}
