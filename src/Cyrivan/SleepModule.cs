/*
 * Runs the player's sleep sequence. It locks input into a cut-scene state, moves to the home scene
 * if needed, shows the wake-up mask, jumps the clock to wake-up time, then raises wake-up events
 * around a save. Sleep can be started directly, by the time manager's forced sleep, or after a
 * delay when the player is tired; isSleeping guards the forced path and the hourly reminder.
 * Wake-up events fire in a fixed order: before-wake, before-archive, the save, the four ordered
 * day-begin priorities, after-archive and after-wake.
 */
using Cyrivan.MessageSystem;
using Cyrivan.UISystemNs;
using System;
using System.Collections;
using Cyrivan.ArchiveNs;
using Cyrivan.GameFlagNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.TipsNs;
using UnityEngine;

namespace Cyrivan
{
	public class FigurePreviewData
	{
		public FigurePreviewData()
		{
		}

		public FigurePreviewData(byte[] data)
		{
		}

		public byte[] ToBytes()
		{
			return new byte[0];
		}
	}

	[Cyrivan.ModuleNs.ModuleRequire(typeof(TimeManager))]
	public class SleepModule : Module<SleepModule>
	{
		private const string PlayerHomeSceneName = "PlayerHome";

		private ISleepObject sleeper;

		private bool isSleeping;

		private bool disableForceSleep;

		/// <summary>
		/// A single lock object, so the CutScene flag added when sleep begins can be removed with
		/// the same key at the end.
		/// </summary>
		private readonly BoolTrue cutSceneLocker = new BoolTrue();

		public bool DisableForceSleep
		{
			get
			{
				return disableForceSleep;
			}
			set
			{
				disableForceSleep = value;
			}
		}


		public event Action BeforePlayerWakeUpEvent;

		public event Action AfterPlayerWakeUpEvent;

		public event Action PlayerWakeUpBeforeArchiveEvent;

		public event Action<DayBeginEventPriority> OrderedDayBeginEventAfterArchive;

		public event Action PlayerWakeUpAfterArchiveEvent;

		public Action WakeUpScreenMaskFinishedEvent;

		private void OnBeginSleep()
		{
			isSleeping = true;
			MessageManager.Instance.Dispatch("PopToUiState", new object[] { UIStateMgr.StateType.Play }, DispatchType.IMME, 2f);
			Module<InputSolutionModule>.Self.PopTo(SolutionType.Gaming);
			GameFlag.Instance.Add(Flag.CutScene, cutSceneLocker);
		}

		private void OnEndSleep()
		{
			Module<TimeManager>.Self.JumpToWakeUpTime();
			GameFlag.Instance.Remove(Flag.CutScene, cutSceneLocker);
			isSleeping = false;
			Wakeup();
		}

		private void Wakeup()
		{
			if (BeforePlayerWakeUpEvent != null)
			{
				BeforePlayerWakeUpEvent();
			}
			if (PlayerWakeUpBeforeArchiveEvent != null)
			{
				PlayerWakeUpBeforeArchiveEvent();
			}
			Archive();
			PlayerWakeUpAfterArchive();
			ModuleMgr.Instance.CustomEvent(null);
		}

		private void Archive()
		{
			Singleton<ArchiveNs.Archive>.Instance.SaveCurPlayer();
		}

		public void SetSleepObject(ISleepObject sleeper)
		{
			this.sleeper = sleeper;
		}

		/// <summary>
		/// When tired is true, the sleeper's tired-down plays first and the rest waits for
		/// TaskRunner's delay task. SetSleepObject must have been called beforehand.
		/// </summary>
		public void Sleep(bool tired = false)
		{
			OnBeginSleep();
			if (tired)
			{
				sleeper.TiredDown();
				TaskRunner.Instance.RunDelayTask(2, false, () =>
				{
					SleepInternal();
				});
			}
			else
			{
				SleepInternal();
			}
		}

		private void SleepInternal()
		{
			// If a scene is already loading, the sleep goes ahead in place without a scene change.
			if (!ScenarioModule.Self.Loading && ScenarioModule.Self.CurrentScenarioName != PlayerHomeSceneName)
			{
				// 切换场景并不能保证时间的连续性
				TaskRunner.Instance.StartCoroutine(ChangeSceneAndSleepCoroutine());
			}
			else
			{
				TaskRunner.Instance.StartCoroutine(SleepCoroutine());
			}
		}

		private IEnumerator ChangeSceneAndSleepCoroutine()
		{
			yield return ChangeSceneCoroutine();
			yield return SleepCoroutine();
		}

		/// <summary>
		/// Waits for any load to finish, shows the tip for two seconds, then loads the home scene
		/// and waits until it is the current scenario.
		/// </summary>
		private IEnumerator ChangeSceneCoroutine()
		{
			yield return new WaitUntil(() => !ScenarioModule.Self.Loading);
			string sleepTip = TextMgr.GetStr(1001);
			
			UIUtils.ShowLargeTips(sleepTip, 2f, null);
			yield return new WaitForSeconds(2f);

			ScenarioModule.Self.LoadScenario(PlayerHomeSceneName);
			yield return new WaitUntil(() => ScenarioModule.Self.CurrentScenarioName == PlayerHomeSceneName);
		}

		/// <summary>
		/// The mask is shown before OnEndSleep jumps the clock, because ShowSleepMask reads the
		/// current hour to choose the wake-up day.
		/// </summary>
		private IEnumerator SleepCoroutine()
		{
			ShowSleepMask(true);
			yield return null;
			sleeper.EndSleep();
			OnEndSleep();
		}

		// 载入存档恢复睡眠状态
		public void RestoreFromArchive()
		{
			// Skips the save and the pre-save events, and shows the mask with the current day's
			// wake-up time.
			sleeper.EndSleep();
			PlayerWakeUpAfterArchive();
			ShowSleepMask(false);
		}

		/// <summary>
		/// With EndSleepHour 6, sleeping at 23 targets tomorrow's wake-up time and sleeping at 2
		/// keeps today's; with addDay false, today's is always kept.
		/// </summary>
		private void ShowSleepMask(bool addDay)
		{
			Fenbemex.GameDateTime wakeUpTime = Module<TimeManager>.Self.GetWakeUpTime(Module<TimeManager>.Self.Year, Module<TimeManager>.Self.Month, Module<TimeManager>.Self.Day);
			if (Module<TimeManager>.Self.DateTime.Hour >= Module<TimeManager>.Self.EndSleepHour && addDay)
			{
				wakeUpTime = wakeUpTime.AddDays(1.0);
			}
			Action onWakeUpScreenMaskFinished = () =>
			{
				if (WakeUpScreenMaskFinishedEvent != null)
				{
					WakeUpScreenMaskFinishedEvent();
				}
			};
			MessageManager.Instance.Dispatch("WakeUpScreen", new object[] { onWakeUpScreenMaskFinished, wakeUpTime }, DispatchType.IMME, 2f);
		}

		/// <summary>
		/// Runs each hour and sends a system tip at hour 2 unless the player is already asleep.
		/// </summary>
		private void OnReminderSleep()
		{
			if (isSleeping)
			{
				return;
			}
			if (Module<TimeManager>.Self.Hour == 2)
			{
				string text = TextMgr.GetStr(1001);
				Singleton<TipsMgr>.Instance.Send(text, TipsType.System);
			}
		}

		private void PlayerWakeUpAfterArchive()
		{
			// Raises priorities 0 to 3 in ascending order, and each call notifies every subscriber
			// with that priority value.
			for (int i = 0; i < 4; i++)
			{
				if (OrderedDayBeginEventAfterArchive != null)
				{
					OrderedDayBeginEventAfterArchive((DayBeginEventPriority)i);
				}
			}
			if (PlayerWakeUpAfterArchiveEvent != null)
			{
				PlayerWakeUpAfterArchiveEvent();
			}
			if (AfterPlayerWakeUpEvent != null)
			{
				AfterPlayerWakeUpEvent();
			}
		}

		protected override void OnLoad()
		{
			base.OnLoad();
			Module<TimeManager>.Self.HourChangedEvent += new Action(OnReminderSleep);
			// With DisableForceSleep, begin and end run back to back, so the clock jump, the
			// wake-up events and the save all happen with no mask and no scene change.
			Module<TimeManager>.Self.PlayerForceSleepEvent += () =>
			{
				if (DisableForceSleep)
				{
					OnBeginSleep();
					OnEndSleep();
				}
				else
				{
					if (isSleeping)
						return;
					Sleep(true);
				}
			};
		}
	}
}
