/*
 * Drives a two-seat physics swing over up to MaxGameRound rounds. The right seat (jointRight) is
 * pushed by the player's stick; the left seat gets a kick at round start and, with autoSwing,
 * extra pushes at a fixed point in its arc. Each frame Update measures both rope angles against
 * dir, and holding them within matchAngleDelta for matchTime arms CanEndGame, after which a
 * confirm press while still matched wins the round. Rounds also end on timeout or when the right
 * angle passes flyAngle. EndGame then scores the round and either restarts once the left seat
 * settles or reports the total through OnGameEnd.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.EffectNs;
using Cyrivan.InputSolutionNs;
using System;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.Conversations;
using MessageSystem = Cyrivan.MessageSystem;

public class SwingForceCtr : MonoBehaviour
{
    /// <summary>
    /// How a round ended. EndGame's switches score Fly, TimeOut and Succes, while Force only brings
    /// the flat two-point penalty.
    /// </summary>
    public enum EndType 
    {
        TimeOut,
        Fly,
        Succes,
        Force
    }


    [SerializeField][Range(1, 10)]
    float maxSlider;
    [Header("Trans")]
    [SerializeField] Transform fx;
    [SerializeField] GameObject left;
    [SerializeField] GameObject right;
    [SerializeField] Rigidbody jointLeft;
    [SerializeField] Rigidbody jointRight;
    /// <summary>
    /// Reference direction for the angles and the pushes; StartGame overwrites it with
    /// transform.forward each round.
    /// </summary>
    [SerializeField] Vector3 dir;
    [SerializeField]
    float forceMax;
    [SerializeField]
    float forceMin;
    [SerializeField]
    float startForce;
    [Header("Interactit")]
    [SerializeField][Range(0, 5)]
    float deltaPosZ;

    [SerializeField]
    [Range(0, 45)]
    float matchAngleDelta;
    [SerializeField]
    [Range(0, 180)]
    float flyAngle;
    [SerializeField]
    [Range(0, 60)]
    float matchTime;
    /// <summary>
    /// Seconds of continuous matching, clamped to matchTime once it is reached, so MatchProcess
    /// runs from 0 to 1.
    /// </summary>
    float curMatchTime;

    [Header("Auto")]
    [SerializeField]
    bool autoSwing;
    [SerializeField]
    [Range(0, 50)]
    float autoForce;
    [SerializeField]
    [Range(0, 12)]
    float inputForce;
    [SerializeField]
    [Range(0, 10)]
    float deltaZ;
    [SerializeField]
    [Range(0, 20)]
    float maxVelocityZ;

    [SerializeField]
    GameObject playerModel;

    [SerializeField]
    GameObject npcModel;

    [SerializeField]
    RuntimeAnimatorController animController;
    [SerializeField]
    Animator npcAnimator;
    [SerializeField]
    Animator playerAnimator;

    [SerializeField]
    Transform FlyPivot;

    [Header("Debug")]
    [SerializeField]
    bool debug;
    [SerializeField]
    [Disable]
    float angleRight;
    [SerializeField]
    [Disable]
    float angleLeft;

    public float leftSlider { get; private set; }
    public float rightSlider { get; private set; }
    public bool tips { get; private set; }
    public float AngleRight { get { return angleRight; } }
    public float AngleLeft { get { return angleLeft; } }
    public float MatchProcess { get { return curMatchTime / matchTime; } }
    public bool CanEndGame { get; private set; }
    public bool Gaming { get { return startGame; } }
    public int Score { get; private set; }
    public EndType ExiType { get; private set; }
    /// <summary>
    /// Seconds left, clamped to 0..maxGameTime. For example, maxGameTime 45 and curTime 46 give 0,
    /// which Update turns into a TimeOut.
    /// </summary>
    public float LastTime { get { return Mathf.Clamp(maxGameTime - curTime, 0, maxGameTime); } }

    /// <summary>
    /// Raised with the total score once the last round has ended.
    /// </summary>
    public Action<int> OnGameEnd;

    bool meet;
    bool startGame;
    float deltaPos;
    float curTime;
    Vector3 leftPointStart;
    Vector3 rightPointStart;
    /// <summary>
    /// Unmatched seconds accumulated while CanEndGame holds; it is reset only while CanEndGame is
    /// false, so separate misses add up.
    /// </summary>
    float curWaitTime;

    /// <summary>
    /// Lower-cased player gender, filled on first use by PlayAnim and then reused.
    /// </summary>
    string genderStr;

    [SerializeField]
    [Range(1, 10)]
    int MaxGameRound = 2;
    int curGameRound;

    [SerializeField]
    [Range(0, 5)]
    float MaxWaitTime = 0.5f;
    [SerializeField]
    [Range(5, 9999)]
    float maxGameTime = 45;
    int beginBubbleId;
    int secondBubble;

    /// <summary>
    /// Local positions for the NPC model, indexed by the actor form index taken from its avatar
    /// name.
    /// </summary>
    Vector3[] FormOffset = new Vector3[]
    {
    new Vector3(-0.778f, 0.272f, -0.273f),
    new Vector3(-0.731f, 0.302f, -0.216f),
    new Vector3(-0.773f, 0.277f, -0.374f),
    new Vector3(-0.701f, 0.294f, -0.35f),
    new Vector3(-0.752f, 0.286f, -0.274f),
    new Vector3(0, 0, 0)
    };

    int AngleHash;
    /// <summary>
    /// Handles of the pending delayed tasks, kept so OnDestroy can cancel them.
    /// </summary>
    TaskRunner.TaskObj task;
    TaskRunner.TaskObj task2;
    TaskRunner.TaskObj task3;

    /// <summary>
    /// Must run before the first StartGame: it resets Score and the round counter and overwrites
    /// the serialized tuning with the table values.
    /// </summary>
    public void InitData(float forceMin, float forceMax, float angleDelta, float matchTime, float flyAngle, float gameTime, int beginBubble, int secondBubble)
    {
        Score = 0;
        curGameRound = 0;
        this.forceMin = forceMin;
        this.forceMax = forceMax;
        matchAngleDelta = angleDelta;
        this.matchTime = matchTime;
        this.flyAngle = flyAngle;
        maxGameTime = gameTime;
        this.beginBubbleId = beginBubble;
        this.secondBubble = secondBubble;
    }
    [ExposeMethod]
    public void StartGame()
    {
        // The start positions are the baselines for the sliders and FreshForce, captured again
        // each round.
        leftPointStart = jointLeft.transform.position;
        rightPointStart = jointRight.transform.position;
        curTime = 0;
        dir = transform.forward;
        jointLeft.velocity = Vector3.zero;
        jointRight.velocity = Vector3.zero;

        // The round becomes live only 2.5 s later, when the left seat gets its starting kick;
        // until then Update measures angles and does nothing else.
        task = Singleton<TaskRunner>.Self.RunDelayTask(2.5f, false, () =>
        {
            startGame = true;
            jointLeft.AddForce(jointLeft.transform.forward.normalized * startForce, ForceMode.VelocityChange);
        });

        curMatchTime = 0;
        CanEndGame = false;
        curWaitTime = 0;
        left.SetActive(true);
        right.SetActive(true);

        // curGameRound still holds the previous count here, so the first round plays Sit and later
        // rounds play Swing.
        if (curGameRound == 0)
        {
            PlayAnim("Sit", true);
            PlayAnim("Sit", false);
        }
        else
        {
            PlayAnim("Swing", true);
            PlayAnim("Swing", false);
        }

        curGameRound++;

        // The banner text is formatted with the 1-based round number.
        string str = string.Format(TextMgr.GetStr(103078), curGameRound);

        MessageSystem.MessageManager.Instance.Dispatch("BannerTips", new object[]
        {
            0,str,1.5f,false
        },MessageSystem.DispatchType.IMME, 2f);

        // Round 1 and round 2 each show their own NPC bubble; later rounds show none.
        if (curGameRound == 1)
        {
            MessageSystem.MessageManager.Instance.Dispatch("SwingBeginBubble", new object[]
            {
                beginBubbleId,npcModel.transform
            }, MessageSystem.DispatchType.MANUAL, 2f);
        }
        else if(curGameRound == 2)
        {
            MessageSystem.MessageManager.Instance.Dispatch("SwingSecondBubble", new object[]
           {
                secondBubble,npcModel.transform
           }, MessageSystem.DispatchType.IMME, 2f);
        }

        if (!debug)
        {
            autoForce = UnityEngine.Random.Range(forceMin, forceMax);
        }
    }
    
    public void EndGame(EndType type)
    {
        // Clearing startGame first makes Update return early from the next frame on.
        startGame = false;
        jointLeft.velocity = Vector3.zero;
        jointRight.velocity = Vector3.zero;

        // In debug the method stops here: there is no score, no next round and no OnGameEnd.
        if (debug) { return; }

        ExiType = type;
        // Round 1 sets the score outright and round 2 adds to it, so Succes then TimeOut gives 3 -
        // 2 = 1. Force has no case in either switch and gets only the -2 below.
        if (curGameRound == 1)
        {
            switch (type)
            {
                case EndType.Fly:
                    Score = -1;
                    break;
                case EndType.TimeOut:
                    Score = -2;
                    break;
                case EndType.Succes:
                    Score = 3;
                    break;
            }
        }
        else if (curGameRound == 2)
        {
            switch (type)
            {
                case EndType.Fly:
                    Score +=(-1);
                    break;
                case EndType.TimeOut:
                    Score += (-2);
                    break;
                case EndType.Succes:
                    Score += 3;
                    break;
            }
        }
        if (ExiType == EndType.Force)
        {
            Score -= 2;
        }

        // Range -4..99; two timeouts land exactly on the floor at -2 - 2 = -4.
        Score = Mathf.Clamp(Score, -4, 99);

        // Fly and Force end the whole game at once. Otherwise the next round waits until the left
        // rope angle is between 90 and 95 degrees, then starts one second later.
        if (curGameRound < MaxGameRound && type != EndType.Fly && type != EndType.Force && !debug)
        {
            Singleton<TaskRunner>.Instance.RunConditionTask(() =>
            {
                return angleLeft > 90 && angleLeft < 95;
            }, () =>
            {
                task2 = Singleton<TaskRunner>.Self.RunDelayTask(1.0f, false, StartGame);
            });
        }
        else
        {
            if (OnGameEnd != null)
            {
                OnGameEnd(Score);
            }
        }

    }
    void Update()
    {
        // Angles are measured even while the round is not live, so EndGame's restart condition
        // sees current values.
        angleRight = Vector3.Angle(dir.normalized, jointRight.transform.position - right.transform.position);
        angleLeft = Vector3.Angle(dir.normalized, jointLeft.transform.position - left.transform.position);

        if (!startGame) { return; }

        if (autoSwing)
        {
            FreshForce(true);
        }

        deltaPos = GetDeltaZ(jointLeft.transform.position, jointRight.transform.position);

        meet = Mathf.Abs(deltaPos) < deltaPosZ;
        tips = meet;

        // Forward travel scaled into a bar value centred on 0.5; for example, travel 2 with
        // maxSlider 4 gives 2 / 4 + 0.5 = 1.
        leftSlider = GetDeltaZ(jointLeft.transform.position, leftPointStart) / maxSlider + 0.5f;
        rightSlider = GetDeltaZ(jointRight.transform.position, rightPointStart) / maxSlider + 0.5f;

        if (!debug)
        {
            curTime += Time.deltaTime;
        }
        if (LastTime <= 0)
        {
            EndGame(EndType.TimeOut);
        }

        UpdatePlayerInput();
    }

    /// <summary>
    /// Signed distance from 'to' to 'from' along this object's forward; it is positive when 'from'
    /// is ahead.
    /// </summary>
    float GetDeltaZ(Vector3 from, Vector3 to)
    {
        return Vector3.Dot(from - to, transform.forward);
    }

    /// <summary>
    /// Pumps a seat only while it moves with positive world-z velocity below maxVelocityZ and is
    /// within 0.1 of deltaZ forward travel; for example, deltaZ 2 and travel 1.95 push. The left
    /// seat uses the round's autoForce as a continuous force, while the right seat gets a fresh
    /// random value as a velocity change.
    /// </summary>
    void FreshForce(bool isLeft)
    {
        if (isLeft)
        {
            var curDeltaZ = GetDeltaZ(jointLeft.transform.position, leftPointStart);

            if (jointLeft.velocity.z > 0)
            {
                if (jointLeft.velocity.z < maxVelocityZ && Mathf.Abs(curDeltaZ - deltaZ) < 0.1f)
                {
                    var force = autoForce;
                    jointLeft.AddForce(dir.normalized * force, ForceMode.Force);
                }
            }
        }
        else
        {
            var curDeltaZ = GetDeltaZ(jointRight.transform.position, rightPointStart);

            if (jointRight.velocity.z > 0)
            {
                if (jointRight.velocity.z < maxVelocityZ && Mathf.Abs(curDeltaZ - deltaZ) < 0.1f)
                {
                    var force = UnityEngine.Random.Range(forceMin, forceMax);
                    jointRight.AddForce(dir.normalized * force, ForceMode.VelocityChange);
                }
            }
        }
    }

    /// <summary>
    /// Swaps both placeholder models for clones of the actors. It must run before StartGame, since
    /// PlayAnim and GetFormOffset read the animators set here. The effect transform moves under the
    /// player's left hand bone when that bone is found.
    /// </summary>
    public void InitModel(Actor player, Actor npc)
    {
        npcModel = ReplaceMesh(npc, npcModel);
        playerModel = ReplaceMesh(player, playerModel);

        npcAnimator = npcModel.GetComponent<Animator>();
        playerAnimator = playerModel.GetComponent<Animator>();

        Transform child = GameUtils.FindChild(playerModel.transform, "Bip001 L Hand");
        if (child != null)
        {
            GameUtils.AddToChild(child, fx, true, true);
            fx.localPosition = new Vector3(-0.094f, 0.033f, -0.006f);
        }

        npcModel.transform.localPosition = GetFormOffset(npcAnimator.avatar.name);
    }

    /// <summary>
    /// Returns the model to use in place of actorObj, or null when either argument is null. Old
    /// skinned renderers are removed before cloning, back and hand attachments are stripped, and
    /// the placeholder is hidden when a separate clone comes back.
    /// </summary>
    GameObject ReplaceMesh(Actor actor, GameObject actorObj)
    {
        if(actor == null || actorObj == null)
        {
            return null;
        }

        SkinnedMeshRenderer[] renders = actorObj.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < renders.Length; i++)
        {
            Destroy(renders[i]);
        }
        GameObject clone = actor.CloneAppear(actorObj);

        GameUtils.DestroyChild(clone.transform, "Back");
        GameUtils.DestroyChild(clone.transform, "R_Hand");
        GameUtils.DestroyChild(clone.transform, "L_Hand");

        if (actor == null)
        {
            Debug.LogError("ActorNotExist");
            return null;
        }

        if (clone != actorObj)
        {
            actorObj.SetActive(false);
        }
        

        GameUtils.SetAllChildLayer(clone.transform, 0);

        var cloneAnim = clone.GetComponentInChildren<Animator>();
        if (cloneAnim != null)
        {
            // The clone runs this component's animator controller but keeps the actor's avatar and
            // root-motion setting.
            cloneAnim.runtimeAnimatorController = animController;
            var skinnedAnim = actor.modelRoot.GetComponent<Animator>();
            cloneAnim.applyRootMotion = skinnedAnim.applyRootMotion;
            cloneAnim.avatar = skinnedAnim.avatar;    
        }

        if (clone != actorObj)
        {
            clone.transform.position = actorObj.transform.position;
            clone.transform.rotation = actorObj.transform.rotation;
        }

        var newSkin = clone.GetComponentInChildren<SkinnedMeshRenderer>();
        // updateWhenOffscreen keeps the mesh skinned even when its bounds leave the view.
        newSkin.updateWhenOffscreen = true;
        newSkin.enabled = true;

        foreach (var m in newSkin.materials)
        {
            m.SetInt("_UseDither", 0);
        }

        return clone;   
    } 

    /// <summary>
    /// Stick X pushes the right seat against dir, scaled by inputForce; for example, 0.5 with
    /// inputForce 10 is a force of 5 backward. Debug reads the keyboard axis divided by 5 instead.
    /// </summary>
    private void UpdatePlayerInput()
    {
        var right = Input.GetAxis("Horizontal") / 5;

        if (!debug)
        {
            right = Module<PlayerActionModule>.Self.FixedActionSet.leftStick.X;
        }
        jointRight.AddForce(-dir.normalized * right * inputForce, ForceMode.Force);

        if (AngleRight > flyAngle)
        {
            // Fly 
            PlayerFly();
        }

        // Matching must be continuous: time builds while the angle gap stays within
        // matchAngleDelta and drops to zero on any miss until CanEndGame is reached. For example,
        // angles 80 and 85 with delta 7 match, and after a matchTime of 5 s CanEndGame becomes
        // true.
        if (Mathf.Abs(angleLeft - angleRight) <= matchAngleDelta)
        {
            curMatchTime += Time.deltaTime;

            if (curMatchTime >= matchTime)
            {
                CanEndGame = true;
            }

            curMatchTime = Mathf.Clamp(curMatchTime, 0, matchTime);
        }
        else
        {
            if (!CanEndGame)
            {
                curMatchTime = 0;
            }
        }

        if (CanEndGame)
        {
            // A confirm press succeeds only if the angles still match at that moment; otherwise a
            // hint banner is shown and the round goes on.
            if (Module<PlayerActionModule>.Self.FixedActionSet.dialogSkip.WasPressed ||
                Module<PlayerActionModule>.Self.FixedActionSet.primaryConfirm.WasPressed)
            {
                if (Mathf.Abs(angleLeft - angleRight) <= matchAngleDelta)
                {
                    EndGame(EndType.Succes);
                    PlayAnim("HighFive", true);
                    PlayAnim("HighFive", false);
                    Module<EffectMgr>.Self.Create(fx, 3037, 0, true);
                }
                else
                {
                    MessageSystem.MessageManager.Instance.Dispatch("BannerTips", new object[]
                    {
                    0,TextMgr.GetStr(102987),1.5f,false
                    }, MessageSystem.DispatchType.IMME, 2f);
                }
            }

            if (Mathf.Abs(angleLeft - angleRight) > matchAngleDelta)
            {
                curWaitTime += Time.deltaTime;
            }

            // Once armed, losing the match for MaxWaitTime in total (0.5 s by default) disarms the
            // finish and restarts the match timer.
            if (curWaitTime >= MaxWaitTime)
            {
                curMatchTime = 0;
                CanEndGame = false;
            }
        }
        else
        {
            curWaitTime = 0;
        }
    }

    /// <summary>
    /// Player clips are named anim_gender; NPC clips get the form suffix derived from the avatar
    /// name, or none when the form is empty.
    /// </summary>
    void PlayAnim(string anim, bool isPlayer)
    {
        if (string.IsNullOrEmpty(genderStr))
        {
            genderStr = Module<Cyrivan.Player>.Self.GetGender().ToString().ToLower();
        }

        if (isPlayer)
        {
            playerAnimator.Play(anim + "_" + genderStr);
        }
        else
        {
            var form = GameUtils.GetActorForm(npcAnimator.avatar.name);
            if (string.IsNullOrEmpty(form))
            {
                npcAnimator.Play(anim);
            }
            else
            {
                npcAnimator.Play(anim + form);
            }
        }
    }

    /// <summary>
    /// Looks up the NPC's form index from its animator avatar and returns that FormOffset entry, or
    /// zero when the index is past the end of the table.
    /// </summary>
    Vector3 GetFormOffset(string name)
    {
        int id = GameUtils.GetActorFormIndex(npcAnimator.avatar.name);
        if(id < FormOffset.Length)
        {
            return FormOffset[id];
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Stops the round, hides the seated player and plays Fly on a copy under FlyPivot, turned 180
    /// degrees about up with root motion off so it stays at the pivot. Outside debug the round ends
    /// as Fly two seconds later.
    /// </summary>
    void PlayerFly()
    {
        startGame = false;
        playerModel.gameObject.SetActive(false);
        var flyObj = GameUtils.AddChild(FlyPivot.gameObject, playerModel);
        flyObj.transform.localEulerAngles = Vector3.up * 180;
        flyObj.transform.localPosition = Vector3.zero;
        var flyAnim = flyObj.GetComponent<Animator>();
        flyAnim.applyRootMotion = false;
        flyAnim.Play("Fly");

        if (!debug)
        {
            task3 = Singleton<TaskRunner>.Instance.RunDelayTask(2.0f, false, () =>
            {
                EndGame(EndType.Fly);
            });
        }
    }

    /// <summary>
    /// Cancels any pending delayed callback so that none runs after this object is gone.
    /// </summary>
    private void OnDestroy()
    {
        if (task != null)
        {
            Singleton<TaskRunner>.Self.CancelTask(task);
        }

        if (task2 != null)
        {
            Singleton<TaskRunner>.Self.CancelTask(task2);
        }

        if (task3 != null)
        {
            Singleton<TaskRunner>.Self.CancelTask(task3);
        }

    }

}
