using System;
using Cyrivan.ActorNs;
using Cyrivan.SkillNs;
using UnityEngine;

namespace Cyrivan.ACT
{
    /// <summary>
    /// What an action is asked to do; each kind of action takes its own kind, made by Construct.
    /// </summary>
    public abstract class ACTPara
    {
    }

    /// <summary>
    /// Move along dir; byInput: the stick's move, which lasts only while it is given again each
    /// frame. speedRate scales the run speed in MoveMode.Clamp.
    /// </summary>
    public class ACTMoveDirPara : ACTPara
    {
        public Vector3 dir;
        public bool byInput;
        public MoveMode moveMode;
        public float speedRate;

        public static ACTMoveDirPara Construct(Vector3 dir, bool byInput, MoveMode moveMode, float speedRate)
        {
            return new ACTMoveDirPara { dir = dir, byInput = byInput, moveMode = moveMode, speedRate = speedRate };
        }
    }

    /// <summary>
    /// Move to pos, slowing down within slowdownRadius and done within arriveRadius; customSpeed is
    /// the speed of MoveMode.Custom.
    /// </summary>
    public class ACTMovePosPara : ACTPara
    {
        public Vector3 pos;
        public MoveMode moveMode;
        public float slowdownRadius;
        public float arriveRadius;
        public float customSpeed;

        public static ACTMovePosPara Construct(Vector3 pos, MoveMode moveMode, float slowdownRadius, float arriveRadius, float customSpeed)
        {
            return new ACTMovePosPara { pos = pos, moveMode = moveMode, slowdownRadius = slowdownRadius, arriveRadius = arriveRadius, customSpeed = customSpeed };
        }
    }

    /// <summary>
    /// Turn to face dir, at once or at the turning speed.
    /// </summary>
    public class ACTRotateDirPara : ACTPara
    {
        public Vector3 dir;
        public bool immediately;

        public static ACTRotateDirPara Construct(Vector3 dir, bool immediately)
        {
            return new ACTRotateDirPara { dir = dir, immediately = immediately };
        }
    }

    /// <summary>
    /// Turn to face target, at once or at the turning speed.
    /// </summary>
    public class ACTRotateTarPara : ACTPara
    {
        public Transform target;
        public bool immediately;

        public static ACTRotateTarPara Construct(Transform target, bool immediately = true)
        {
            return new ACTRotateTarPara { target = target, immediately = immediately };
        }
    }

    /// <summary>
    /// Play the animation; onStart is called as it starts, onEnd as it ends; hold keeps it (a death
    /// pose) until the action is stopped.
    /// </summary>
    public class ACTAnimationPara : ACTPara
    {
        public string animation;
        public Action onStart;
        public Action onEnd;
        public bool hold;

        public static ACTAnimationPara Construct(string animation, Action onStart = null, Action onEnd = null, bool hold = false)
        {
            return new ACTAnimationPara { animation = animation, onStart = onStart, onEnd = onEnd, hold = hold };
        }
    }

    /// <summary>
    /// Cast a skill (-1: the actor's skills in turn) at receiver, or at what fetch finds as the
    /// cast starts; canDo may refuse it; onSucceed gets the first receiver the skill hits.
    /// </summary>
    public class ACTCastSkillPara : ACTPara
    {
        public ISkillReceivable receiver;
        public Func<ISkillReceivable> fetch;
        public int skillId;
        public Func<bool> canDo;
        public Action<ISkillReceivable> onSucceed;

        public static ACTCastSkillPara Construct(ISkillReceivable receiver, int skillId, Func<bool> canDo, Action<ISkillReceivable> onSucceed)
        {
            return new ACTCastSkillPara { receiver = receiver, skillId = skillId, canDo = canDo, onSucceed = onSucceed };
        }

        public static ACTCastSkillPara ConstructFetch(Func<ISkillReceivable> fetch, int skillId, Func<bool> canDo, Action<ISkillReceivable> onSucceed)
        {
            return new ACTCastSkillPara { fetch = fetch, skillId = skillId, canDo = canDo, onSucceed = onSucceed };
        }
    }

    /// <summary>
    /// Put the actor at pos facing euler, in sceneName (null or empty: the scene it is in).
    /// </summary>
    public class ACTransferPara : ACTPara
    {
        public string sceneName;
        public Vector3 pos;
        public Vector3 euler;

        public static ACTransferPara Construct(string sceneName, Vector3 pos, Vector3 euler)
        {
            return new ACTransferPara { sceneName = sceneName, pos = pos, euler = euler };
        }
    }

    public class ACTSitPara : ACTPara
    {
        public Seat seat;

        public static ACTSitPara Construct(Seat seat)
        {
            return new ACTSitPara { seat = seat };
        }
    }

    public class ACTDodgePara : ACTPara
    {
        public Vector3 dir;

        public static ACTDodgePara Construct(Vector3 dir)
        {
            return new ACTDodgePara { dir = dir };
        }
    }

    /// <summary>
    /// Thrown at initVelocity (falling back to the ground it left), playing animation, for at
    /// least minTime seconds.
    /// </summary>
    public class ACTRepulsePara : ACTPara
    {
        public Vector3 initVelocity;
        public string animation;
        public float minTime;

        public static ACTRepulsePara Construct(Vector3 initVelocity, string animation, float minTime)
        {
            return new ACTRepulsePara { initVelocity = initVelocity, animation = animation, minTime = minTime };
        }
    }

    /// <summary>
    /// Say text bubbleId over the actor's head for time seconds; type is the bubble's kind.
    /// </summary>
    public class ACTBubblePara : ACTPara
    {
        public int bubbleId;
        public float time;
        public int type;

        public static ACTBubblePara Construct(int bubbleId, float time, int type = 0)
        {
            return new ACTBubblePara { bubbleId = bubbleId, time = time, type = type };
        }
    }
}
