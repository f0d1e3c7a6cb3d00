using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// One facial expression: the blend shapes it moves, each to its own top weight, an in-curve
    /// that brings them up (its value times the top weight) and an out-curve that takes them down
    /// from where they stand (its value times that start), each played at its own speed.
    /// </summary>
    [Serializable]
    public class ExpressionBlendData
    {
        [Serializable]
        public class BlendShape
        {
            public string BlendShapeName;
            public float Weight = 100f;
        }

        public string Name;
        public AnimationCurve InCurve = new AnimationCurve();
        public AnimationCurve OutCurve = new AnimationCurve();
        public float InSpeed = 1f;
        public float OutSpeed = 1f;
        public List<BlendShape> BlendShapeNames = new List<BlendShape>();

        /// <summary>
        /// True when the renderer's mesh has every blend shape the expression moves.
        /// </summary>
        public bool IsSupport(SkinnedMeshRenderer renderer)
        {
            if (renderer == null || renderer.sharedMesh == null)
            {
                return false;
            }
            for (int i = 0; i < BlendShapeNames.Count; i++)
            {
                if (renderer.sharedMesh.GetBlendShapeIndex(BlendShapeNames[i].BlendShapeName) < 0)
                {
                    return false;
                }
            }
            return true;
        }

        public float GetInCurveMaxTime()
        {
            return InCurve.length > 0 ? InCurve.keys[InCurve.length - 1].time : 0f;
        }

        public void SetValueByInCurve(SkinnedMeshRenderer renderer, float time)
        {
            float value = InCurve.Evaluate(time);
            for (int i = 0; i < BlendShapeNames.Count; i++)
            {
                SetWeight(renderer, i, value * BlendShapeNames[i].Weight);
            }
        }

        public void SetValueByOutCurve(SkinnedMeshRenderer renderer, float[] startValues, float time)
        {
            float value = OutCurve.Evaluate(time);
            for (int i = 0; i < BlendShapeNames.Count; i++)
            {
                SetWeight(renderer, i, value * startValues[i]);
            }
        }

        /// <summary>
        /// Puts the blend shapes where a curve ends: the in-curve's end when shown, the
        /// out-curve's end (from the top weights) when not.
        /// </summary>
        public void SetToCurvesRightValue(SkinnedMeshRenderer renderer, bool show)
        {
            AnimationCurve curve = show ? InCurve : OutCurve;
            float value = curve.length > 0 ? curve.keys[curve.length - 1].value : (show ? 1f : 0f);
            for (int i = 0; i < BlendShapeNames.Count; i++)
            {
                SetWeight(renderer, i, value * BlendShapeNames[i].Weight);
            }
        }

        private void SetWeight(SkinnedMeshRenderer renderer, int i, float weight)
        {
            int index = renderer.sharedMesh.GetBlendShapeIndex(BlendShapeNames[i].BlendShapeName);
            if (index >= 0)
            {
                renderer.SetBlendShapeWeight(index, weight);
            }
        }
    }
}
