using Cyrivan.SkillNs;
using UnityEngine;

namespace Cyrivan.RegionNs
{
    /// <summary>
    /// A trigger volume that tells every caster standing in it which region it casts from; the
    /// caster forgets the region shortly after it stops being told.
    /// </summary>
    public class Region : MonoBehaviour
    {
        void OnTriggerStay(Collider other)
        {
            ISkillCastable caster = other.GetComponent<ISkillCastable>();
            if (caster != null)
            {
                caster.SetRegion(this);
            }
        }
    }
}
