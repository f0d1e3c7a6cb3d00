/*
 * Types shared by the mini-games: enums for animals, events, dart areas, catch-cow sprites,
 * results, states and game kinds; the IMiniGame contract that MiniGameMgr runs one game at a time;
 * a save contract and the darts rule; and inspector-set structs that tune catch-cow animals,
 * tracks and scoring.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs;
using RensaTia;
namespace Cyrivan.NminiGamesNs
{
	public enum AninmalType
	{
		Cow = 0,
		Smal_Cow = 1,
		Horse = 2,
		Sheep = 3,
		/// <summary>
		/// Max (4) equals the number of values above it.
		/// </summary>
		Max = 4,
	}
	[Serializable]
	public struct CatchStatInfo
	{
		[SerializeField]
		public AninmalType type;
		[SerializeField]
		[Header("当前抓住多少只")]
		public int curCatchedNumber;
		[SerializeField]
		[Header("每只分数")]
		public int unitScore;
		[SerializeField]
		[Header("被抓特效")]
		public ParticleSystem effect;
		[SerializeField]
		[Header("特效缩放")]
		public float sclae;
	}
	[Serializable]
	public struct DifficultyAdjust
	{
		[SerializeField]
		[Header("次数")]
		public int times;
		[SerializeField]
		[Header("变速曲线")]
		public AnimationCurve[] speed;
	}
	public enum EEventType
	{
		MiniGameOver = 0,
		MiniGameAnimExit = 1,
		MiniGameAnimEnter = 2,
		MiniGameAnimUpdate = 3,
		DartsGameOver = 4,
		CatchCowEnter = 5,
		Max = 6,
	}
	public enum EareaMul
	{
		Bull = 0,
		Area30 = 1,
		Single = 2,
		Double = 3,
		Triple = 4,
		Miss = 5,
	}
	public enum EcatchCowSprite
	{
		big_horse = 0,
		big_sheep = 1,
		big_cow = 2,
		middle_horse = 3,
		small_horse = 4,
		small_sheep = 5,
		small_cow = 6,
		Max = 7,
	}
	public enum EresultType
	{
		Failure = 0,
		Succeed = 1,
		Continue = 2,
		OutLimit = 3,
		Max = 4,
	}
	/// <summary>
	/// MiniGameMgr subscribes to OnMiniGameEnd before calling Enter. Raising the event from Exit
	/// clears the manager's CurGame, and the manager clears it itself if a game doesn't raise it.
	/// </summary>
	public interface IMiniGame
	{
		event Action OnMiniGameEnd;

		void Enter();

		void Exit();
	}
	public interface IMiniGameSave
	{
		void Serialize(BinaryWriter w);

		void Deserialize(BinaryReader r);

		bool IsFristEnterGame();

		void PushData(object[] objs = null);
	}
	public interface IdartRule
	{
		float goalScore { get; }

		float singleRoundTimes { get; }

		float totalRoundTimes { get; }

		float boardRadius { get; }

		DartResult CurResult { get; }

		bool InRoundTimes();

		void StatLastScore();

		float GoalScore(Vector3 postion, out EareaMul EaMul);

		void CalRoundScore(float curGetScore);

		void ContinueScore();
	}
	public enum MiniGameState
	{
		None = 0,
		Ready = 1,
		Playing = 2,
		End = 3,
	}
	public enum MiniGameType
	{
		Fishing = 0,
		Darts = 1,
		/// <summary>
		/// CaiQuanMiniGameRunner.Enter sends this value, with itself, in the "MiniGameUI" message.
		/// </summary>
		CaiQuan = 2,
		Max = 3,
	}
	[Serializable]
	public struct TrackInfo
	{
		[SerializeField]
		[Header("资源信息")]
		public List<ResInfo> resInfos;
		[SerializeField]
		[Header("跑道距离")]
		public float RunDistance;
		[SerializeField]
		[Header("拖拽速度")]
		public float pullSpeed;
		[SerializeField]
		[Header("生成角度")]
		[Range(0f, 60f)]
		public float Angle;
	}
	[Serializable]
	public struct attribAnimal
	{
		[SerializeField]
		public AninmalType Type;
		[SerializeField]
		public Sprite sprite;
		[SerializeField]
		[Header("移动速度")]
		public float RunBaseSpeed;
		[SerializeField]
		[Header("动作速度")]
		public float AnimSpeed;
		[SerializeField]
		[Header("移动范围")]
		public float minRadius;
	}
}
