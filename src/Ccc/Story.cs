/*
 * Runs the story script manager as an archivable, updatable module that needs the time, mission
 * and scenario modules. OnInit builds an actor id generator and a script manager, and Update ticks
 * the manager only between Start and Stop. The generator state and the manager's bytes are saved
 * and restored together as one record.
 */
using System.IO;
using MiraFen;
using RensaTia;
using Cyrivan;
using UnityEngine;
using Cyrivan.Maths;
using Cyrivan.ViewSystemNs;
using Cyrivan.ScenarioNs;
using Cyrivan.PlayerNs;
using Cyrivan.AnimationNs;
using Cyrivan.Operate;
using Cyrivan.PkgNs;
using Cyrivan.ItemSystem;
using Cyrivan.AbilitySpace;
using Cyrivan.SkillSystem;
using Cyrivan.ArchiveNs;
using Cyrivan.ModuleNs;
using Cyrivan.Common;
using Cyrivan.WindowNs;
using Cyrivan.BuildingNs;
using Cyrivan.BlockShareNs;
using Cyrivan.RopeNs;
using Cyrivan.PeopleNs;
using Cyrivan.Missions;
using Cyrivan.PlotNs;
using Cyrivan.AssistNs;
using Cyrivan.PkgNs.UI;
using Cyrivan.UIMouseEffectNs;
using Cyrivan.GameTraceNs;
using Cyrivan.WeatherNs;
using Cyrivan.ExtendQuestNS;
using Cyrivan.Scopes;


namespace Ccc
{
    [ModuleRequire(typeof(TimeManager), typeof(MissionManager), typeof(ScenarioModule))]
    public class Story : ArchivableUpdatableModule<Story>
    {
        /// <summary>
        /// Set only by Deserialize from the stored version; Serialize always writes Version_000,
        /// not this field.
        /// </summary>
        public int                          recordVersion;

        private IdGenerator                 mIdGenerator;
        private PsScriptMgr                 mScriptMgr;

        private bool                        running;

        protected override void OnLoad()
        {
            base.OnLoad();
        }

        protected override void OnInit()
        {
            base.OnInit();

            mIdGenerator        = new IdGenerator(StoryConstants.AutoActorInstanceIdMin, StoryConstants.AutoActorInstanceIdMin, int.MaxValue);
            mScriptMgr          = PsScriptMgr.Create(new CCFactory());
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();

            // Subscriptions are dropped first, then ticking stops, then the manager is cleared and
            // released; a null manager or proxy manager skips its step.
            if (    mScriptMgr != null
                &&  mScriptMgr._EventProxyMgr != null)
            {
                mScriptMgr._EventProxyMgr.UnsubscribeAll();
            }

            Stop();

            if (    mScriptMgr != null)
            {
                mScriptMgr.Clear();
            }

            mScriptMgr          = null;
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            if (mScriptMgr != null)
            {
                mScriptMgr.Clear();
            }
        }

        /// <summary>
        /// Record layout is id generator state, an int version, an int byte count, then the
        /// manager's bytes. Deserialize reads them in this order, so both methods must change
        /// together.
        /// </summary>
        protected override void Serialize(BinaryWriter w)
        {
            mIdGenerator.Serialize(w);

            w.Write(StoryConstants.Version_000);

            byte[] tmpVal = PsScriptMgr.Serialize(mScriptMgr);
            w.Write(tmpVal.Length);
            w.Write(tmpVal);
        }

        protected override void Deserialize(BinaryReader r)
        {
            mIdGenerator.Deserialize(r);

            recordVersion       = r.ReadInt32();

            // The length prefix bounds ReadBytes, so a 512-byte blob is read back as exactly 512
            // bytes and the reader ends just past it.
            int tmpSize         = r.ReadInt32();
            byte[] tmpVal       = r.ReadBytes(tmpSize);
            // Replaces the manager built in OnInit with one rebuilt from the bytes through a new
            // CCFactory.
            mScriptMgr          = PsScriptMgr.Deserialize(new CCFactory(), tmpVal);
        }

        public PsScriptMgr ScriptMgr
        {
            get
            {
                return mScriptMgr;
            }
        }

        /// <summary>
        /// Ticks at once, so the script advances in this call rather than at the next Update.
        /// </summary>
        public void Start()
        {
            running             = true;
            TickScript();
        }

        public void Stop()
        {
            running             = false;
        }

        public int FetchActorId()
        {
            return mIdGenerator.Fetch();
        }

        private void TickScript()
        {
            if (    running
                &&  mScriptMgr != null)
            {
                 mScriptMgr.Tick();
            }
        }

        protected override void Update()
        {
            TickScript();
        }
    }

    public class StoryConstants
    {
        public const int Version_000                    = 20170905;

        public const int curVersion                     = Version_000;

        // AutoActorInstanceId
        public const int AutoActorInstanceIdMin         = int.MaxValue / 2;
        /// <summary>
        /// Integer division gives 2147483647 / 2 = 1073741823, so auto ids span 1073741823 to
        /// 2147483647.
        /// </summary>
        public const int AutoActorInstanceIdMax         = int.MaxValue;

        // ManualActorInstanceId
        public const int ManualActorInstanceIdMin       = 0;
        /// <summary>
        /// Ends one below the auto minimum, so the manual and auto ranges never overlap.
        /// </summary>
        public const int ManualActorInstanceIdMax       = int.MaxValue / 2 - 1;

        // ManagerScriptMissionNo
        public const int ManagerScriptMissionNoMin      = 2000000;
        /// <summary>
        /// Spans 2000000 to 2099999 inclusive, which is 100000 numbers.
        /// </summary>
        public const int ManagerScriptMissionNoMax      = 2099999;
    }
}
