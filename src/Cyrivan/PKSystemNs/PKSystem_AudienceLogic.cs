/*
 * Tracks which actors watch a PK fight and where they stand. Audience slots are the combat area's
 * dummy points, and mCharacters records which PKCharacter claims each slot by index. A separate
 * pair of transform lists tracks the points handed out by FetchAduiencePoint. Init must run first:
 * it takes the points, widens the area bounds and fills the slots once, and Update repeats that
 * fill so that NPCs arriving later join. Each joined actor gets the "Audience" behavior flag,
 * which ReleaseAudience clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fenbemex;
using Fenbemex.ExMethod.Collection;
using Cyrivan;
using Cyrivan.ACT;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.NpcInstanceNs;

namespace Cyrivan.PKSystemNs
{
	/// <summary>
	/// PK系统围观逻辑
	/// </summary>
	public class PKSystem_AudienceLogic
	{
		private PKContext mContext;
		/// <summary>
		/// Pool for FetchAduiencePoint; its occupancy lives in the next list, separate from the
		/// slot claims in mCharacters.
		/// </summary>
		private List<Transform> mAudiencePointList;
		private List<Transform> mOccupyAudiencePointList;


		/// <summary>
		/// Parallel to mAudiencePoints: entry i is the character holding point i, or null while
		/// that point is free.
		/// </summary>
		private PKCharacter[] mCharacters;
		private Transform[] mAudiencePoints;

		private Bounds mAudienceBounds;



		public void Init(PKContext context)
		{
			mContext = context;
			mOccupyAudiencePointList = new List<Transform>();
			mAudiencePointList = new List<Transform>();
			mAudiencePointList.AddRange(mContext.CombatAreaConf.audienceDummyPoints);





			int audiencePointCount = mContext.CombatAreaConf.audienceDummyPoints.Length;
			mAudiencePoints = mContext.CombatAreaConf.audienceDummyPoints;
			mCharacters = new PKCharacter[audiencePointCount];

			mAudienceBounds = mContext.CombatAreaConf.boundsCollider.bounds;
			// Grows the box's size by 5 on each axis, 2.5 units past each face, so actors just
			// outside the collider still pass CanBeAudience.
			mAudienceBounds.Expand(5f);

			SetupAudience();


		}
		/// <summary>
		/// Returns the nearest unclaimed, non-null point by squared distance, or -1 when every
		/// point is claimed or null. On a tie, the lower index is kept.
		/// </summary>
		public int GetPointIndex(Vector3 pos)
		{
			int ret = -1;
			float minSqr = float.MaxValue;
			for(int i=0; i<mAudiencePoints.Length; ++i)
			{
				if(mCharacters[i] == null && mAudiencePoints[i] != null)
				{
					float sqr = Util.SqrMagnitude(mAudiencePoints[i].position - pos);
					if(sqr < minSqr)
					{
						ret = i;
						minSqr = sqr;
					}
				}
			}
			return ret;
		}
		/// <summary>
		/// Returns false without changing anything for a null character, an out-of-range index or
		/// an occupied slot.
		/// </summary>
		public bool ClaimPoint(int index, PKCharacter character)
		{
			if(character == null)
				return false;
			if(index < 0 || index > mCharacters.Length - 1)
				return false;
			if(mCharacters[index] != null)
				return false;
			mCharacters[index] = character;
			return true;
		}
		public void UnClaimPoint(int index)
		{
			if(index < 0 || index > mCharacters.Length - 1)
				return;
			mCharacters[index] = null;
		}

		/// <summary>
		/// The range check uses mCharacters, which Init sizes to match mAudiencePoints.
		/// </summary>
		public Transform GetTransform(int index)
		{
			if(index < 0 || index > mCharacters.Length - 1)
				return null;
			return mAudiencePoints[index];
		}
		/// <summary>
		/// Returns the first slot held by an actor equal to the given one, or -1.
		/// </summary>
		public int GetIndex(Actor actor)
		{
			for(int i=0; i<mCharacters.Length; ++i)
			{
				if(mCharacters[i] != null && mCharacters[i].Actor != null &&  mCharacters[i].Actor.Equals(actor))
				{
					return i;
				}
			}
			return -1;
		}



		public void Update()
		{
			SetupAudience();
		}


		//设置就位
		public IEnumerator InitAudience()
		{
			// Slots are handled in order, and each retries the transfer every frame until
			// TryDoAction accepts it. One actor that keeps refusing therefore holds up all later
			// slots.
			for (int i = 0; i < mCharacters.Length; i++) {
				Transform tr = GetTransform (i);
				while (tr != null && mCharacters[i] != null && !mCharacters [i].Actor.TryDoAction (ACType.Transfer, ACTransferPara.Construct (null, tr.position, tr.rotation.eulerAngles))) {
					yield return null;
				}
			}
		}
		public void ReleaseAudience()
		{
			// Only the behavior flag is cleared; the slots and AudienceCharacterList still hold
			// the characters.
			for(int i=0; i<mCharacters.Length; ++i)
			{
				if(mCharacters[i] != null && mCharacters[i].Actor != null)
				{
					mCharacters[i].Actor.SetBehaviorValue("Audience", false);
				}
			}
		}
		/// <summary>
		/// None of SetupAudience's filters are applied here. The actor is placed only if a free
		/// point remains.
		/// </summary>
		public void AddAudience(Actor actor)
		{
			if(actor == null)
				return;

			int audiencePointIndex = GetPointIndex(actor.gamePos);
			if(audiencePointIndex > -1)
			{
				PKCharacter audience = new PKCharacter();
				audience.Init(actor, false, -1, false);
				mContext.AudienceCharacterList.Add(audience);
				actor.SetBehaviorValue("Audience", true);
				ClaimPoint(audiencePointIndex, audience);
			}
		}
		private void SetupAudience()
		{
			// The first delegate makes an actor an audience member at its nearest free point. The
			// second rejects actors already on the self, rival or audience lists, and otherwise
			// defers to CanBeAudience.
			Module<NpcInstanceModule>.Self.Traversal((id) =>{
				Actor npcActor = Module<ActorMgr>.Self.Get(id);
				if(npcActor != null)
				{
					int audiencePointIndex = GetPointIndex(npcActor.gamePos);
					if(audiencePointIndex > -1)
					{
						PKCharacter audience = new PKCharacter();
						audience.Init(npcActor, false, -1, false);
						mContext.AudienceCharacterList.Add(audience);
						npcActor.SetBehaviorValue("Audience", true);
						ClaimPoint(audiencePointIndex, audience);
					}
				}
			}, (id)=>{
				Actor actor = Module<ActorMgr>.Self.Get(id);

				//如果是主角阵营直接跳过
				if(mContext.SelfCharacterList.Find(ret => ret != null && ret.Actor != null && ret.Actor == actor) != null)
					return false;

				//如果是Rival阵营直接跳过
				if(mContext.RivalCharacterList.Find(ret => ret != null && ret.Actor != null && ret.Actor == actor) != null)
					return false;

				//如果已经在观众之中跳过
				if(mContext.AudienceCharacterList.Find(ret => ret != null && ret.Actor != null && ret.Actor == actor) != null)
					return false;

				if(CanBeAudience(actor))
					return true;
				return false;
			});

		}
		/// <summary>
		/// An actor qualifies when it is inside the widened bounds, or wherever it stands when its
		/// follower is the main rival's actor.
		/// </summary>
		private bool CanBeAudience(Actor actor)
		{
			if(actor == null)
				return false;

			if(mAudienceBounds.Contains(actor.gamePos))
				return true;

			Actor follower = actor.GetFollower();
			if(follower != null && follower == mContext.MainRival.Actor)
				return true;

			return false;
		}

		public Transform FetchAduiencePoint()
		{
			// Walks the points in the order Random() returns and hands out the first one not yet
			// occupied, recording it as occupied. Returns null once all are taken;
			// TakeBackAudiencePoint frees a point again.
			var shuffleAudiencePointList = mAudiencePointList.Random();
			foreach(var audiencePoint in shuffleAudiencePointList)
			{
				if(!mOccupyAudiencePointList.Contains(audiencePoint))
				{
					mOccupyAudiencePointList.Add(audiencePoint);
					return audiencePoint;
				}
			}
			return null;
		}
		public void TakeBackAudiencePoint(Transform audiencePoint)
		{
			mOccupyAudiencePointList.Remove(audiencePoint);
		}

		public bool IsInAudienceRange(Transform transform)
		{
			return mContext.CombatAreaConf.aduienceArea.IsInRange(transform);
		}
	}
}
