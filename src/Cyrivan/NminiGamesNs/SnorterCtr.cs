using System;
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// The catch-cow rope: ThrowRope sends its loop ("circle") flying forward from the player's
    /// hand; the throw ends when it lands or catches an animal (onEndThrow, one rope used), and a
    /// caught animal is dragged in with the loop bound to its bone (BlindTrans).
    /// </summary>
    public class SnorterCtr : MonoBehaviour
    {
        [SerializeField]
        private Transform circle;
        [SerializeField]
        private float throwDistance = 8f;
        [SerializeField]
        private float throwTime = 0.6f;

        float throwTimer;
        Transform bindTrans;

        public event Action onEndThrow;

        public bool IsThowing { get; private set; }

        public bool Dragging { get; private set; }

        public void ThrowRope()
        {
            if (IsThowing || Dragging)
            {
                return;
            }
            IsThowing = true;
            throwTimer = 0f;
        }

        /// <summary>
        /// The loop went round an animal's head: the throw ends and the drag begins.
        /// </summary>
        public void OnCatch()
        {
            Dragging = true;
            EndThrow();
        }

        /// <summary>
        /// From now on the loop stays on this bone.
        /// </summary>
        public void BlindTrans(Transform bone)
        {
            bindTrans = bone;
        }

        void EndThrow()
        {
            if (!IsThowing)
            {
                return;
            }
            IsThowing = false;
            if (onEndThrow != null)
            {
                onEndThrow();
            }
        }

        void Update()
        {
            if (!IsThowing)
            {
                return;
            }
            throwTimer += Time.deltaTime;
            if (circle != null)
            {
                circle.localPosition = Vector3.forward * throwDistance * Mathf.Clamp01(throwTimer / throwTime);
            }
            if (throwTimer >= throwTime)
            {
                EndThrow();
                if (!Dragging && circle != null)
                {
                    circle.localPosition = Vector3.zero;
                }
            }
        }

        void LateUpdate()
        {
            if (bindTrans != null && circle != null)
            {
                circle.position = bindTrans.position;
            }
        }
    }
}
