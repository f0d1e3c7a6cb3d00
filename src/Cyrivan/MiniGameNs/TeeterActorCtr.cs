/*
 * Drives one rider in the seesaw mini-game. InitActor clones the look of a chosen actor onto a
 * placeholder object and starts a sit animation. Jump sets the tween's height and duration, and
 * the tween's forward end is reported through OnJumpEnd. PlayerAnim fires animator triggers.
 * DropDown and ShowBirdAndDropItem run timed TaskRunner steps that make the rider fall off, and
 * that show a bird and drop items. Pending tasks are cancelled in OnDestroy.
 */
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ItemDropNs;
using Cyrivan.ModuleNs;
using WhiteCat.Tween;
using System;
using UnityEngine;

namespace Cyrivan.MiniGameNs
{
    public class TeeterActorCtr : MonoBehaviour
    {
        public enum AnimType
        {
            Sit,
            Jump,
            Favour,
            CatchBird,
            DopDown,
        }

        [Header("Actor")]
        [SerializeField]
        Tweener actorTW;

        [SerializeField]
        TweenYPosition actorJumpY;

        [SerializeField]
        GameObject actorObj;

        [SerializeField]
        RuntimeAnimatorController animController;

        [SerializeField]
        GameObject birdPrefab;

        Animator animator;
        string genderStr;

        TaskRunner.TaskObj taskDrop;
        TaskRunner.TaskObj taskBird;
        TaskRunner.TaskObj taskLeave;
        TaskRunner.TaskObj taskDrop2;
        TaskRunner.TaskObj taskDestroy;

        /// <summary>
        /// The eased jump value: the tween's interpolator applied to its normalized time.
        /// </summary>
        public float Current
        {
            get
            {
                return actorTW.interpolator.Evaluate(actorTW.normalizedTime);
            }
        }

        public float NormalizedTime
        {
            get
            {
                return actorTW.normalizedTime;
            }
        }

        public Action OnJumpEnd;

        GameObject tempmodel;
        GameObject bird;
        Tweener birdTw;

        [Header("DropDown")]
        [SerializeField]
        Tweener dropTw;

        [SerializeField]
        GameObject dropDownPath;

        /// <summary>
        /// Subscribes on enable and unsubscribes on disable, so the handler is attached once each
        /// time the object is active.
        /// </summary>
        void OnEnable()
        {
            actorTW.enabled = false;
            actorTW.onForwardToEnding += OnTweenEnd;
        }

        void OnDisable()
        {
            actorTW.enabled = false;
            actorTW.onForwardToEnding -= OnTweenEnd;

            // Destroys only a separate clone; when the clone is the placeholder itself, it is
            // kept.
            if (tempmodel != null && tempmodel != actorObj)
                GameObject.Destroy(tempmodel);
        }

        /// <summary>
        /// Cancels the delayed callbacks so they do not run against destroyed objects.
        /// </summary>
        void OnDestroy()
        {
            Singleton<TaskRunner>.Instance.CancelTask(taskDrop);
            Singleton<TaskRunner>.Instance.CancelTask(taskBird);
            Singleton<TaskRunner>.Instance.CancelTask(taskLeave);
            Singleton<TaskRunner>.Instance.CancelTask(taskDrop2);
            Singleton<TaskRunner>.Instance.CancelTask(taskDestroy);
        }


        void OnTweenEnd()
        {
            if (OnJumpEnd != null)
            {
                OnJumpEnd();
            }
        }

        /// <summary>
        /// Compares squared distances to skip the square root and ignores the player. Returns null
        /// when there is no other actor.
        /// </summary>
        Actor FindNearestActor()
        {
            Actor ans = null;
            float sqrDis = float.MaxValue;
            Module<ActorMgr>.Self.Foreach(item =>
            {
                if (item != Module<Player>.Self.actor)
                {
                    float tmp = (item.gamePos - transform.position).sqrMagnitude;
                    if (tmp < sqrDis)
                    {
                        ans = item;
                        sqrDis = tmp;
                    }
                }
            });
            return ans;
        }

        /// <summary>
        /// Removes the placeholder's skinned meshes and clones the actor's appearance onto it. The
        /// Back, R_Hand and L_Hand children are stripped from the clone.
        /// </summary>
        void ReplaceMesh(Actor actor, bool animator = false)
        {
            SkinnedMeshRenderer[] deletemeshs = actorObj.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < deletemeshs.Length; i++)
            {
                Destroy(deletemeshs[i]);
            }
            tempmodel = actor.CloneAppear(actorObj, true);
            GameUtils.DestroyChild(tempmodel.transform, "Back");
            GameUtils.DestroyChild(tempmodel.transform, "R_Hand");
            GameUtils.DestroyChild(tempmodel.transform, "L_Hand");
            if (actor == null)
            {
                Debug.LogError("ActorNotExist");
                return;
            }

            // A separate clone replaces the placeholder visually, so the placeholder is hidden.
            if (tempmodel != actorObj)
            {
                actorObj.SetActive(false);
            }

            GameUtils.SetAllChildLayer(tempmodel.transform, 0, true);

            Animator temp_Animator = tempmodel.GetComponentInChildren<Animator>();
            if (temp_Animator != null)
            {
                temp_Animator.runtimeAnimatorController = animController;
                // When asked, the avatar and root-motion setting are copied from the source
                // actor's model animator, so the controller drives the right skeleton.
                if (animator)
                {
                    Animator animator_source = actor.modelRoot.GetComponent<Animator>();
                    temp_Animator.avatar = animator_source.avatar;
                    temp_Animator.applyRootMotion = animator_source.applyRootMotion;
                }
            }
            if (tempmodel != actorObj)
            {
                tempmodel.transform.position = actorObj.transform.position;
                tempmodel.transform.rotation = actorObj.transform.rotation;
            }
            SkinnedMeshRenderer smr = tempmodel.GetComponentInChildren<SkinnedMeshRenderer>();
            smr.updateWhenOffscreen = true;
            // Renderer.materials returns per-renderer copies, so turning off _UseDither affects
            // only this clone.
            foreach (var material in smr.materials)
            {
                material.SetInt("_UseDither", 0);
            }
        }

        /// <summary>
        /// Returns -1 for the player's own actor and the actor's id otherwise. A null actor is
        /// replaced by the nearest actor that is not the player.
        /// </summary>
        public int InitActor(Actor actor, bool player)
        {
            int _actorID = -1;

            if (actor != null && actor.id == Module<Player>.Self.actor.id)
            {
                ReplaceMesh(Module<Player>.Self.actor);
            }
            else
            {
                if (actor == null)
                {
                    Debug.LogError("没有跷跷板玩耍对象 随便抓取路人");
                    actor = FindNearestActor();
                }
                _actorID = actor.id;
                ReplaceMesh(actor);
            }

            // The animator is taken from the clone's root only once and then reused.
            if (animator == null && tempmodel != null)
            {
                animator = tempmodel.GetComponent<Animator>();
            }
            // Player riders play "Sit_" plus the lowercased player gender, and other riders play
            // "Sit" plus the form taken from the avatar name.
            string form = GameUtils.GetActorForm(animator.avatar.name);
            if (string.IsNullOrEmpty(genderStr))
            {
                genderStr = Module<Player>.Self.GetGender().ToString().ToLower();
            }
            if (player)
            {
                animator.Play("Sit_" + genderStr);
            }
            else
            {
                animator.Play("Sit" + form);
            }

            return _actorID;
        }

        public void Jump(float height = 0.0f)
        {
            actorTW.enabled = true;
            // The duration is (1 + height/15)^2, clamped to 0.5–2 and scaled by JumpTimeScale. A
            // height of 0 gives 1, a height of 6 gives 1.96, and a height of 15 gives 4, which is
            // clamped to 2. The peak rises by half the height, so a height of 6 adds 3.
            actorTW.duration = Mathf.Clamp(Mathf.Pow(1.0f + height / 15.0f, 2.0f), 0.5f, 2.0f) * ConfigNs.OtherConfig.Self.JumpTimeScale;
            actorJumpY.to = actorJumpY.from + height * 0.5f;
        }

        public void PlayerAnim(AnimType anim)
        {
            // Does nothing until InitActor has found an animator.
            if (animator == null)
            {
                return;
            }
            switch (anim)
            {
                case AnimType.Sit:
                    animator.SetTrigger("Sit");
                    break;
                case AnimType.Jump:
                    animator.SetTrigger("Jump");
                    break;
                case AnimType.Favour:
                    animator.SetTrigger("Favour");
                    break;
                // CatchBird maps to the "Bird" trigger.
                case AnimType.CatchBird:
                    animator.SetTrigger("Bird");
                    break;
                case AnimType.DopDown:
                    animator.SetTrigger("DropDown");
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The rider falls (see DropDown). The bird is created once, hidden, under the clone, and
        /// appears at 0.6 s. At 1.4 s its tween starts and items are dropped, and at 4.5 s the bird
        /// is destroyed.
        /// </summary>
        public void ShowBirdAndDropItem(int dropId)
        {
            DropDown();
            // A destroyed bird compares equal to null in Unity, so a later call builds a new one.
            if (bird == null)
            {
                bird = GameUtils.AddChild(tempmodel, birdPrefab, false);
                bird.transform.localPosition = new Vector3(0.013f, 0.153f, 0.099f);
                bird.transform.localRotation = new Quaternion(0, 0, 0, 1);
                birdTw = bird.GetComponent<Tweener>();
                bird.SetActive(false);
            }
            taskBird = Singleton<TaskRunner>.Instance.RunDelayTask(0.6f, false, () =>
            {
                bird.SetActive(true);

            });
            // The drop position is captured now, before the clone is moved, so items land where
            // the rider sat.
            Vector3 pos = transform.position;

            taskLeave = Singleton<TaskRunner>.Instance.RunDelayTask(1.4f, false, () =>
            {
                birdTw.enabled = true;
                Module<ItemDropManager>.Self.DropItemListById(dropId,
                    pos,
                    -1,
                    true,
                    string.Empty,
                    string.Empty,
                    true,
                    1.75f,
                    false,
                    1.0f
                    );
            });
            taskDestroy = Singleton<TaskRunner>.Instance.RunDelayTask(4.5f, false, () =>
            {
                GameObject.Destroy(bird);
            });

        }

        /// <summary>
        /// At 0.6 s the clone is reparented onto the fall path, offset, and its tween is started.
        /// At 1.3 s the DropDown trigger fires.
        /// </summary>
        public void DropDown()
        {
            taskDrop = Singleton<TaskRunner>.Instance.RunDelayTask(0.6f, false, () =>
            {
                GameUtils.AddToChild(dropDownPath, tempmodel, true, true);
                tempmodel.transform.localPosition = new Vector3(0, -1.04f, 0.72f);
                dropTw.enabled = true;
            });
            taskDrop2 = Singleton<TaskRunner>.Instance.RunDelayTask(1.3f, false, () =>
            {
                PlayerAnim(AnimType.DopDown);
            });
        }

    }
}
