// Stand-in for Final IK's InteractionObject (RootMotion.FinalIK): marks an object that hands can
// interact with.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class InteractionObject : MonoBehaviour
    {
    }
}
