// Stand-in for Final IK's small types (RootMotion.FinalIK): bone references, solvers and
// effectors, which keep what is set on them.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public enum FullBodyBipedEffector
    {
        LeftHand,
        RightHand,
    }

    [System.Serializable]
    public class BipedReferences
    {
        public Transform root;
        public Transform head;
        public Transform leftHand;
        public Transform rightHand;
        public Transform[] spine = new Transform[0];
    }

    [System.Serializable]
    public class IKEffector
    {
        public Vector3 positionOffset;
    }

    [System.Serializable]
    public class IKSolverFullBodyBiped
    {
        public IKEffector leftHandEffector = new IKEffector();
        public IKEffector rightHandEffector = new IKEffector();
    }

    [System.Serializable]
    public class IKSolverAim
    {
        public Vector3 IKPosition;
        public float IKPositionWeight;

        /// <summary>
        /// Solves the aim; the stand-in turns no bones.
        /// </summary>
        public void Update()
        {
        }
    }
}
