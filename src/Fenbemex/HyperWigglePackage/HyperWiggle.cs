using System;
using UnityEngine;

namespace Fenbemex.HyperWigglePackage
{
    /// <summary>
    /// Plays a shake clip: each Update is one fixed step, and hands on every frame of the clip
    /// whose time has come; after the last frame it calls the finish callback once.
    /// </summary>
    public class HyperWiggle
    {
        private Action<PRPair> mOnStep;
        private Action mOnFinished;
        private PRPair[] mFrames;
        private float mFrameTime;
        private float mTime;
        private int mNext;

        public bool IsPlaying
        {
            get { return mFrames != null; }
        }

        public void Start(Action<PRPair> onStep, IHyperWiggleData data, Action onFinished)
        {
            mOnStep = onStep;
            mOnFinished = onFinished;
            mFrames = data.GetData();
            mFrameTime = data.FPS > 0f ? 1f / data.FPS : 0f;
            mTime = 0f;
            mNext = 0;
        }

        public void Update()
        {
            if (mFrames == null)
            {
                return;
            }

            mTime += Time.fixedDeltaTime;
            while (mNext < mFrames.Length && mNext * mFrameTime <= mTime)
            {
                mOnStep(mFrames[mNext]);
                mNext++;
            }

            if (mNext >= mFrames.Length)
            {
                mFrames = null;
                if (mOnFinished != null)
                {
                    mOnFinished();
                }
            }
        }
    }

    public static class HyperWiggleUtil
    {
        /// <summary>
        /// Reads a clip from its text: the first line is the frame rate, every further line one
        /// frame of six numbers, the position step (x y z) then the rotation step (x y z).
        /// </summary>
        public static IHyperWiggleData GetHyperWiggleData(string text)
        {
            string[] lines = text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            HyperWiggleData data = new HyperWiggleData();
            data.fps = float.Parse(lines[0].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            data.frames = new PRPair[lines.Length - 1];
            for (int i = 1; i < lines.Length; i++)
            {
                string[] v = lines[i].Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
                float[] f = new float[6];
                for (int j = 0; j < 6; j++)
                {
                    f[j] = float.Parse(v[j], System.Globalization.CultureInfo.InvariantCulture);
                }
                data.frames[i - 1] = new PRPair
                {
                    RelativePosition = new Vector3(f[0], f[1], f[2]),
                    RelativeRotation = new Vector3(f[3], f[4], f[5]),
                };
            }
            return data;
        }

        private class HyperWiggleData : IHyperWiggleData
        {
            public float fps;
            public PRPair[] frames;

            public float FPS
            {
                get { return fps; }
            }

            public PRPair[] GetData()
            {
                return frames;
            }
        }
    }
}
