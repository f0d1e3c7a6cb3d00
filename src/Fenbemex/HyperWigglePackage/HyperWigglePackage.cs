/*
 * Wiggle data contract that supplies a frame rate and an array of relative position and rotation
 * pairs.
 */
using UnityEngine;

namespace Fenbemex.HyperWigglePackage
{
    public interface IHyperWiggleData
    {
        float FPS { get; }
        PRPair[] GetData();
    }

    public struct PRPair
    {
        public Vector3 RelativePosition;
        public Vector3 RelativeRotation;
    }
}
