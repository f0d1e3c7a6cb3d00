using System;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.UISystemNs.CustomActor
{
    /// <summary>
    /// The hair editor (the barber's): one page, the hair; done or left, the screen closes and
    /// the barber's callback runs.
    /// </summary>
    public class CustomActorUIHair : CustomActorUIBase
    {
        [SerializeField]
        CustomActorUISubPage hairPage;

        Action endCb;
        Transform endPoint;

        /// <summary>
        /// endPoint is where the barber stands the player after.
        /// </summary>
        public void SetEndCb(Action endCb, Transform endPoint)
        {
            this.endCb = endCb;
            this.endPoint = endPoint;
        }

        protected override void Start()
        {
            base.Start();
            hairPage.NeedBuildMesh += BuildMesh;
            hairPage.Show(curSexIsMan, data);
        }

        protected override void CorrectAttrs()
        {
            hairPage.CorrectAttr();
        }

        public override void Confirm()
        {
            End();
        }

        public override void EscToMenu()
        {
            End();
        }

        public override void ResetToDefault()
        {
            hairPage.Default();
        }

        void End()
        {
            UIStateMgr.Instance.PopState();
            if (endPoint != null)
            {
                Module<Player>.Self.actor.transform.position = endPoint.position;
                Module<Player>.Self.actor.transform.rotation = endPoint.rotation;
            }
            if (endCb != null)
            {
                endCb();
            }
        }
    }
}
