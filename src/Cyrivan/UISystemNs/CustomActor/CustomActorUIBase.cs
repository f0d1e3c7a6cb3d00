/*
 * Base for character-customization screens. Awake captures the player's appearance data and sex,
 * and places a dummy object at the player's game pose as a fixed camera reference. It snaps the
 * camera to preset 0, stops the actor's actions and routes the rotate, confirm, reset and exit
 * messages. OnDestroy removes those subscriptions, destroys the dummy and calls
 * FreshNudeSkin(true). Subclasses supply CorrectAttrs, Confirm, ResetToDefault and EscToMenu.
 */
using Cyrivan.AppearNs;
using Cyrivan.CameraSystemNs;
using Cyrivan.ModuleNs;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Cyrivan.MessageSystem;

namespace Cyrivan.UISystemNs.CustomActor
{
    public abstract class CustomActorUIBase : MonoBehaviour
    {
        protected AppearData data;
        protected GameObject dummyActor;
        public GameObject targetObj;
        /// <summary>
        /// camPos and camEular are indexed in parallel by sub-page index. Both are offsets relative
        /// to dummyActor.
        /// </summary>
        [SerializeField]
        List<Vector3> camPos;
        [SerializeField]
        List<Vector3> camEular;

        /// <summary>
        /// True while a camera tween runs; subclasses check it to refuse page changes mid-move.
        /// </summary>
        protected bool cameraTweening = false;
        protected bool curSexIsMan;

        protected virtual void Awake()
        {
            ActorEquip actorEquip = Module<Player>.Self.actor.GetComponent<ActorEquip>();
            Module<Player>.Self.FreshNudeSkin(false);
            if (actorEquip != null)
            {
                data = actorEquip.CurApearData;
            }
            curSexIsMan = Module<Player>.Self.IsMan;
            // The dummy stays at the player's game pose while RotateActor turns the actor itself,
            // so camera presets do not rotate with the model.
            dummyActor = new GameObject();
            dummyActor.transform.position = Module<Player>.Self.GamePos;
            dummyActor.transform.rotation = Module<Player>.Self.GameRot;
            SetCamera(0, true);
            Module<Player>.Self.actor.StopAllAction();
            MessageManager.Instance.Subscribe("UIOtherPlayerEditUIRotateActor", RotateActor);
            MessageManager.Instance.Subscribe("PlayerEditUIConfirm", Confirm);
            MessageManager.Instance.Subscribe("PlayerEditUIReset", ResetToDefault);
            MessageManager.Instance.Subscribe("PlayerEditUIExit", EscToMenu);
        }

        protected virtual void Start()
        {
            CorrectAttrs();
        }

        protected virtual void OnDestroy()
        {
            MessageManager.Instance.Unsubscribe("UIOtherPlayerEditUIRotateActor", RotateActor);
            MessageManager.Instance.Unsubscribe("PlayerEditUIConfirm", Confirm);
            MessageManager.Instance.Unsubscribe("PlayerEditUIReset", ResetToDefault);
            MessageManager.Instance.Unsubscribe("PlayerEditUIExit", EscToMenu);
            if (dummyActor != null)
            {
                Destroy(dummyActor);
            }
            Module<Player>.Self.FreshNudeSkin(true);
        }

        protected void SetCamera(int index, bool firstSet = false)
        {
            Transform trans = CameraManager.Instance.SourceCamera.transform;
            // The first placement snaps the camera. Later calls run a 0.5 s SineInOut tween and
            // clear cameraTweening when it finishes.
            if (firstSet)
            {
                // The local offset becomes a world position via TransformPoint, and the Euler
                // offset is added to the dummy's angles.
                trans.position = dummyActor.transform.TransformPoint(camPos[index]);
                trans.eulerAngles = dummyActor.transform.eulerAngles + camEular[index];
            }
            else
            {
                GoTween temp = Go.to(trans, 0.5f, new GoTweenConfig().position(dummyActor.transform.TransformPoint(camPos[index])).rotation(dummyActor.transform.eulerAngles + camEular[index]).setEaseType(GoEaseType.SineInOut));
                cameraTweening = true;
                temp.setonIterationEndHandler((o) =>
                    {
                        cameraTweening = false;
                    });
            }
        }

        protected IEnumerator BuildMeshNextFram()
        {
            // Yielding null delays BuildMesh to the next frame.
            yield return null;
            BuildMesh();
        }

        protected void BuildMesh()
        {
            Module<Player>.Self.FreshNudeSkin(false);
            // Reading Renderer.materials yields the renderer's own material instances.
            // GetComponentInChildren returns only the first SkinnedMeshRenderer found.
            Material[] materials = Module<Player>.Self.actor.modelRoot.GetComponentInChildren<SkinnedMeshRenderer>().materials;
            for (int i = 0; i < materials.Length; ++i)
            {
                materials[i].SetFloat("_UseDither", 0f);
            }
        }

        protected abstract void CorrectAttrs();

        protected void RotateActor(object[] obj)
        {
            // The float payload is negated and doubled, so a message value of 1.5 rotates by -3
            // degrees.
            RotateActor(-(float)obj[0] * 2f);
        }

        protected virtual void RotateActor(float speed)
        {
            // Rotates around the actor's gamePos about its own up axis by speed degrees.
            Module<Player>.Self.actor.transform.RotateAround(Module<Player>.Self.actor.gamePos, Module<Player>.Self.actor.transform.up, speed);
        }

        /// <summary>
        /// These object[] overloads adapt message callbacks to the parameterless abstract members.
        /// </summary>
        void Confirm(object[] o)
        {
            Confirm();
        }

        void ResetToDefault(object[] o)
        {
            ResetToDefault();
        }

        void EscToMenu(object[] o)
        {
            EscToMenu();
        }
        public abstract void EscToMenu();
        public abstract void Confirm();
        public abstract void ResetToDefault();
    }
}
