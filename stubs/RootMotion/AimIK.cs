// Stand-in for Final IK's AimIK (RootMotion.FinalIK): keeps the aim target and weight set on its
// solver; it turns no bones.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();
    }
}
