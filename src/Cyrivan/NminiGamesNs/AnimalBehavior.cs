/*
 * Runs one track of the catch-cow game: it spawns an animal on one side of an arc around the
 * target, sends it to the mirrored side, and decides each frame whether the run ended as a miss or
 * a catch. The owner must call InitBehavior before CreateAnimal, because spawning reads the track
 * info, roots and speed curve stored there. A hidden next animal is kept ready so it can be
 * previewed, and CreateAnimal promotes it and builds a new one. Animal callbacks are subscribed in
 * InitAnimal and removed in DestroyAnimal, and results go out through the public Action fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Cyrivan.NminiGamesNs
{
    public class AnimalBehavior : MonoBehaviour
    {

        /// <summary>
        /// Delay in seconds between a catch and the caught animal turning toward the pull point
        /// (see EndTurn).
        /// </summary>
        [SerializeField]
        private float trunTime = 0.2f;
     
        private TrackInfo trackInfo;
        private AnimationCurve curveSpeed;
        /// <summary>
        /// Index of this track in the owner's list; it is passed back with every event so the owner
        /// can tell tracks apart.
        /// </summary>
        private int trackIndex;
      
        private GameObject GameRoot;
        private Transform TargetTrans;

        private Transform pullTrans;

        private Animal curRunAnimal;
        /// <summary>
        /// Pre-built, inactive animal that becomes curRunAnimal on the next CreateAnimal.
        /// </summary>
        private Animal nextRunAnimal;
        /// <summary>
        /// Receives the animal to preview: the current one on the first spawn, then the queued next
        /// one on each DestroyAnimal.
        /// </summary>
        public Action<Animal> createNewAnimal;
        public Action<Animal> OnHitAnimalBody;
        public Action<int, Animal> OnEndTurn;
        public Action<int, Animal> BeCatched;
        public Action<int, Animal> CatcheSucceed;
        public Action<int, Animal> LostCatch;
       


        void Start()
        {

        }


        /// <summary>
        /// Only stores references; nothing is spawned until CreateAnimal is called.
        /// </summary>
        public void InitBehavior(int _index, AnimationCurve _cureSpeed, TrackInfo _info, GameObject _gameRoot, Transform _targetTran,Transform _pullTrans)
        {
            trackIndex = _index;
            trackInfo = _info;
            GameRoot = _gameRoot;
            curveSpeed = _cureSpeed;
            TargetTrans = _targetTran;
            pullTrans = _pullTrans;
        }

     
        void Update()
        {
           
            if (curRunAnimal != null)
            {
                // An animal that leaves the arc without having been caught is a miss. The track is
                // respawned first, and LostCatch gets the old reference.
                if (!curRunAnimal.InSruggle && HasReached(curRunAnimal))
                {
                    Debug.Log("失败了！！");
                    Animal lostAnimal = curRunAnimal;
                    DestroyAnimal();
                    CreateAnimal();
                    LostCatch(trackIndex, lostAnimal);

                }

                // A caught, struggling animal pulled past the same limit counts as a catch. This
                // test reads curRunAnimal as it stands after the branch above.
                if (curRunAnimal.InSruggle && HasReached(curRunAnimal))
                {
                    CatcheSucceed(trackIndex, curRunAnimal);
                    DestroyAnimal();
                    CreateAnimal();
                    Debug.Log("成功了！！");

                }
            }
        }

     

        //销毁动物
        public void DestroyAnimal()
        {
            if (curRunAnimal != null)
            {
                // Removing the handlers before Destroy pairs with InitAnimal's subscriptions, so a
                // destroyed animal no longer calls into this track.
                curRunAnimal.BeCatched -= OnBeCatched;
                curRunAnimal.OnHitBody -= OnHitBody;
                GameObject.Destroy(curRunAnimal.gameObject);
                if (createNewAnimal != null)
                {
                    createNewAnimal(nextRunAnimal);
                }
            }

        }
        //创建动物
        public void CreateAnimal()
        {
            // First spawn on this track builds both the running animal and a hidden next one.
            // Every draw picks uniformly from trackInfo.resInfos, so that list must not be empty:
            // Random.Range(0, 0) yields 0, which would be out of range.
            if (nextRunAnimal == null)
            {
                string curpath = trackInfo.resInfos[UnityEngine.Random.Range(0, trackInfo.resInfos.Count)].AnimalResPath;
                GameObject aniprefab = MiniResMgr.Load(curpath);
                GameObject ani = GameUtils.AddChild(GameRoot, aniprefab);
                ani.SetActive(true);

                curRunAnimal = ani.GetComponent<Animal>();

                string nextPath = trackInfo.resInfos[UnityEngine.Random.Range(0, trackInfo.resInfos.Count)].AnimalResPath;
                GameObject nextPrefab = MiniResMgr.Load(nextPath);
                GameObject nextObj = GameUtils.AddChild(GameRoot, nextPrefab);
                nextObj.SetActive(false);
                nextRunAnimal = nextObj.GetComponent<Animal>();

                if (createNewAnimal != null)
                {
                    createNewAnimal(curRunAnimal);
                }

            }
            else
            {
                // Later spawns reveal the queued animal and queue a fresh hidden one.
                curRunAnimal = nextRunAnimal;
                curRunAnimal.gameObject.SetActive(true);
                string nextPath = trackInfo.resInfos[UnityEngine.Random.Range(0, trackInfo.resInfos.Count)].AnimalResPath;
                GameObject nextPrefab = MiniResMgr.Load(nextPath);
                GameObject nextObj = GameUtils.AddChild(GameRoot, nextPrefab);
                nextObj.SetActive(false);
                nextRunAnimal = nextObj.GetComponent<Animal>();
            }

            InitAnimal(TargetTrans);

        }


        public void UpDifficulty(AnimationCurve cure)
        {
            // The curve is only stored here. It reaches an animal when InitAnimal next calls
            // SetSpeedCurve, so the animal already running keeps its old curve.
            curveSpeed = cure;

        }

        //初始化动物
        private void InitAnimal(Transform _targetTrans)
        {
           

            Vector3 startPos;
            // Start and end mirror each other: the target's forward direction is rotated by +Angle
            // and by -Angle about world up, taken out to RunDistance and dropped onto the ground.
            // With Angle 30, the animal runs from 30° on one side to 30° on the other.
            GetGroundPostion(out startPos, _targetTrans.position, _targetTrans.forward, trackInfo.Angle, trackInfo.RunDistance);

            Vector3 lastPos;
            GetGroundPostion(out lastPos, _targetTrans.position, _targetTrans.forward, -trackInfo.Angle, trackInfo.RunDistance);

           
            curRunAnimal.transform.position = startPos;
            curRunAnimal.MoveToPostion(lastPos);
            curRunAnimal.SetSpeedCurve(curveSpeed);
            curRunAnimal.SetMoveSpeed(curRunAnimal.Attrib.RunBaseSpeed);
            curRunAnimal.SetAnimSpeed(curRunAnimal.Attrib.AnimSpeed);
            // Reset so that Update treats the fresh animal as not yet caught.
            curRunAnimal.InSruggle = false;
            curRunAnimal.BeCatched += OnBeCatched;
            curRunAnimal.OnHitBody += OnHitBody;
        }

        //判断动物是否跑到最后
        private bool HasReached(Animal curanimal)
        {
            // Vector3.Angle is unsigned, so leaving the arc on either side counts. The 2° margin
            // keeps a freshly spawned animal, sitting at about Angle, from counting at once: with
            // Angle 30, the test fires only beyond 32°.
            Vector3 dir = (curanimal.transform.position - TargetTrans.position).normalized;
            float angle = Vector3.Angle(TargetTrans.forward, dir);
            return Mathf.Abs(angle) > trackInfo.Angle + 2f;
        }



        //动物被套中
        void OnBeCatched(Animal obj, GameObject other)
        {
            // The caught animal stops with its animation frozen and faces the target; pullSpeed is
            // the speed it is later pulled at.
            obj.SetMoveSpeed(trackInfo.pullSpeed);
            obj.SetAnimSpeed(0f);
            obj.StopMove();
            obj.TurnTo(Quaternion.LookRotation((TargetTrans.position - obj.transform.position).normalized));

            // InSruggle flips to true, so Update now reads reaching the arc limit as a catch
            // instead of a miss.
            StartCoroutine(EndTurn(trunTime, obj));
            obj.InSruggle = true;

            BeCatched(trackIndex, obj);
        }

        IEnumerator EndTurn(float time, Animal animal)
        {
            // After trunTime the animal resets its rotation and heads for pullTrans, then
            // OnEndTurn tells the owner that the pull has begun.
            yield return new WaitForSeconds(time);
            
            animal.TurnTo(Quaternion.identity);
            animal.MoveToPostion(pullTrans.position);

            if (OnEndTurn != null)
            {
                OnEndTurn(trackIndex, animal);
            }
        }

        void OnHitBody(Animal obj)
        {
          
           
            // Turns the animal toward the target and fires the Leisure trigger. The cast requires
            // every animal here to be a RunAnimal.
            obj.transform.rotation = Quaternion.LookRotation((TargetTrans.position - obj.transform.position).normalized);
            obj.MovePase(true);
            (obj as RunAnimal).SetTrigger("Leisure");

            if (OnHitAnimalBody != null)
            {
                OnHitAnimalBody(obj);
            }
        }




        bool GetGroundPostion(out Vector3 lastPos, Vector3 startPos, Vector3 dir, float angle, float radius)
        {
            LayerMask mask = 1 << Layers.Ground;

            lastPos = Vector3.zero;

            // Each pass casts the same ray: straight down from 4 units above the point at radius
            // along dir rotated by angle about world up, for 20 units, so ground from 4 units
            // above to 16 units below that point is found. The first hit is returned; with no hit,
            // lastPos stays Vector3.zero and the result is false.
            for (int i = 0; i < 10; i++)
            {
                Vector3 lastRelative = Quaternion.AngleAxis(angle, Vector3.up) * dir;

                Vector3 lastpos = startPos + lastRelative.normalized * radius;

                RaycastHit hit;
                if (Physics.Raycast(lastpos + Vector3.up * 4f, Vector3.down, out hit, 20, mask))
                {
                    lastPos = hit.point;
                    return true;

                }
            }

            return false;
        }


    }
}
