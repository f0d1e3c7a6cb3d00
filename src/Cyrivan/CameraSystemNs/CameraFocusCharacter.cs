/*
 * Turns a request to focus on a character into camera moves. On start, it places the camera on the
 * level line running from the target back toward the self transform, looking at the target's head
 * height. It sends that pose to the StartFocus component along with its own blender. On stop, it
 * sends a stop request. Both paths also retarget the depth of field effect: to the focused
 * character on start, and back to the player actor on stop.
 */
using Cyrivan.CameraSystemNs;
using UnityEngine;
using UnityEngine.SceneManagement;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.WorldNs;
using Cyrivan.ArchiveNs;
using Object = UnityEngine.Object;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// 聚焦在NPC
    /// </summary>
    public class CameraFocusCharacter : BaseCameraComponent
    {
        /// <summary>
        /// Blend speed given to GenericBlender when focusing starts; fadeLerpMultiple is the speed
        /// used when it stops.
        /// </summary>
        public float showLerpMultiple = 3;

        public float fadeLerpMultiple = 3;

        /// <summary>
        /// Height above the target's origin that the camera looks at.
        /// </summary>
        public float focusHeightOffset = 1.7f;

        /// <summary>
        /// Distance from that look point back to the camera, measured along the level line.
        /// </summary>
        public float distance = 3f;

        public override string Name
        {
            get { return "FocusNPC"; }
        }

        public override string Tag
        {
            get { return "Function"; }
        }

        protected override void Init()
        {
            base.Init();
            EnableComponent();
        }

        protected override void OnReceiveArguments(object[] args)
        {
            base.OnReceiveArguments(args);
            var arg = CameraUtility.FilterArgument<CameraFocusCharacterArg>(args);
            // The Enable flag picks between starting and stopping. Both handlers are virtual, so
            // subclasses can change the framing.
            if (arg.Enable)
                OnStartFocus(arg);
            else
                OnStopFocus(arg);
        }

        protected virtual void OnStartFocus(CameraFocusCharacterArg focusCharacterArg)
        {
            // Example: self at (0,0,0) and target at (3,1,4). Forward becomes (0.6,0,0.8) once y
            // is zeroed and the vector is renormalised, and focusPos is (3,2.7,4). With distance
            // 3, cameraPos is (1.2,2.7,1.6), so the camera looks level at the head point.
            Vector3 forward = (focusCharacterArg.FocusTargetTransform.transform.position - focusCharacterArg.SelfTransform.position).normalized;
            forward.y = 0;
            forward = forward.normalized;

            Vector3 focusPos = focusCharacterArg.FocusTargetTransform.transform.position + focusHeightOffset * Vector3.up;
            Vector3 cameraPos = focusPos + -forward * distance;
            Quaternion cameraRotation = Quaternion.LookRotation(focusPos - cameraPos);

            // The sender is this component, so CameraStartFocus lets only this component, or a
            // forced stop, end the focus it starts here.
            CameraManager.Instance.SendArgumentsToComponent("StartFocus", new object[]{
                new CameraStartFocusArg().StartFocusConf(
                    true,
                    cameraPos,
                    (cameraRotation),
                    this),
                new CustomBlenderArg()
                {
                    Blender = new GenericBlender(showLerpMultiple)
                }
            });

            // The handler for "DOF" may be absent. In that case the cast yields null and
            // retargeting is skipped.
            CameraFX_DOF dofComponent = CameraManager.Instance.GetComponentHandler("DOF") as CameraFX_DOF;
            if (dofComponent != null)
            {
                dofComponent.DOFComponent.FocusTransform = focusCharacterArg.FocusTargetTransform;
            }
        }

        protected virtual void OnStopFocus(CameraFocusCharacterArg focusCharacterArg)
        {
            CameraStartFocusArg startFocusConf = new CameraStartFocusArg();
            // ForceStopFocus is copied so that a forced stop bypasses CameraStartFocus's sender
            // check.
            startFocusConf.ForceStopFocus = focusCharacterArg.ForceStopFocus;
            CameraManager.Instance.SendArgumentsToComponent("StartFocus", new object[] { startFocusConf.StopFocusConf(true, this), new CustomBlenderArg()
            {
                Blender = new GenericBlender(fadeLerpMultiple)
            } });

            // Depth of field returns to the player's actor only when both a player and its actor
            // exist; otherwise it keeps focusing on the character.
            if (Cyrivan.ModuleNs.Module<Player>.Self != null && Cyrivan.ModuleNs.Module<Player>.Self.actor != null)
            {
                CameraFX_DOF dofComponent = CameraManager.Instance.GetComponentHandler("DOF") as CameraFX_DOF;
                if (dofComponent != null)
                {
                    dofComponent.DOFComponent.FocusTransform = Cyrivan.ModuleNs.Module<Player>.Self.actor.transform;
                }
            }
        }
    }

    public class CameraFocusCharacterArg
    {
        public bool Enable { get; set; }

        public bool ForceStopFocus { get; set; }

        public Transform SelfTransform { get; set; }

        public Transform FocusTargetTransform { get; set; }
    }
}
