// Stand-in for Final IK's FullBodyBipedIK (RootMotion.FinalIK): keeps the bone references and the
// effector offsets set on it; it moves no bones, and like the solver it clears the offsets after
// each LateUpdate.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class FullBodyBipedIK : MonoBehaviour
    {
        public BipedReferences references = new BipedReferences();
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();

        void LateUpdate()
        {
            solver.leftHandEffector.positionOffset = Vector3.zero;
            solver.rightHandEffector.positionOffset = Vector3.zero;
        }
    }
}
