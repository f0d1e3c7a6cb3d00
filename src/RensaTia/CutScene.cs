/*
 * Exposes cut-scene lifecycle notifications to scripts. It covers end and start events from the
 * cut-scene manager singleton, skip messages from the message manager, and fade mask state
 * changes. Each Event reads its configured names once in Parse. Filter then compares them by
 * string equality with the emitted values.
 */
using MiraFen;
using Cyrivan;
using CutScene;
using Cyrivan.ScreenMaskNs;

namespace RensaTia
{

    #region 剧情结束
    [EventProxyAttribute("CutScene_End")]
    public class CutSceneEndProxy : EventProxy
    {
        public CutSceneEndProxy()
        {

        }

        public override bool Subscribe()
        {
            Singleton<CutSceneMngr>.Instance.OnEndEvent += OnFinished;
            return true;
        }

        void OnFinished(string id)
        {
			// Background music resumes on every end notification, before the id check, so this
			// happens even when nothing is emitted.
			Cyrivan.ModuleNs.Module<Cyrivan.AudioNs.AudioModule>.Self.ResumeBGM();
			// Only a non-empty id is emitted. This compares against string.Empty, unlike the start
			// handler, so a null id is still emitted.
			if (id != string.Empty)
            {
                Emit(id);
            }
        }

        public override void Unsubscribe()
        {
            Singleton<CutSceneMngr>.Instance.OnEndEvent -= OnFinished;
        }

    }

    [EventAttribute("CutScene_End")]
    public class CutSceneEnd : Event
    {
        private string cutScneId;
        public CutSceneEnd()
        {

        }

        public override bool Filter(params object[] param)
        {
            return cutScneId == (string)param[0];
        }

        /// <summary>
        /// Parse caches the configured id, so Filter only does a string comparison per
        /// notification. Filter depends on Parse having run first, or it compares against null.
        /// </summary>
        public override bool Parse()
        {
            cutScneId = Util.GetVarRefOrValue(mInfo, "id", VarValue.EType.String, mTrigger).GetString();
            return base.Parse();
        }


    }

    #endregion

    #region 剧情触发事件


    [EventProxyAttribute("CutScene_Event")]
    public class CutSceneEventStartProxy : EventProxy
    {
        public CutSceneEventStartProxy()
        {

        }

        public override bool Subscribe()
        {
            Singleton<CutSceneMngr>.Instance.OnStartEvent += OnEventTrigger;
            return true;
        }

        void OnEventTrigger(string id)
        {
            Debug.Log("CutScene_" + id + "\tend");
            // Both null and empty ids are dropped here.
            if (!string.IsNullOrEmpty(id))
            {
                Emit(id);
            }
        }

        public override void Unsubscribe()
        {
            Singleton<CutSceneMngr>.Instance.OnStartEvent -= OnEventTrigger;
        }

    }

    [EventAttribute("CutScene_Event")]
    public class CutSceneEvent : Event
    {
        private string eventName;
        private string cutSceneName;
        public CutSceneEvent()
        {

        }

        public override bool Filter(params object[] param)
        {
            return eventName == (string)param[1] && cutSceneName == (string)param[0];
        }

        /// <summary>
        /// Both names are read once at parse time and kept for Filter.
        /// </summary>
        public override bool Parse()
        {
            cutSceneName = Util.GetVarRefOrValue(mInfo, "sceneName", VarValue.EType.String, mTrigger).GetString();
            eventName = Util.GetVarRefOrValue(mInfo, "eventName", VarValue.EType.String, mTrigger).GetString();
            return base.Parse();
        }
    }


    [EventProxyAttribute("CutScene_Skip")]
    public class OnCutSceneSkipProxy : EventProxy
    {
        public OnCutSceneSkipProxy()
        {

        }
        public override bool Subscribe()
        {
            Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("OnCutSceneSkip", OnSkip);
            return true;
        }
        void OnSkip(object[] objs)
        {
            // The first message element is cast to string; a non-string value there throws
            // InvalidCastException.
            string cutScneId = (string)objs[0];

            if (cutScneId != string.Empty)
            {
                Emit(cutScneId); 
            }
        }

        public override void Unsubscribe()
        {
            Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("OnCutSceneSkip", OnSkip);
        }
    }

    [EventAttribute("CutScene_Skip")]
    public class OnCutSceneSkipEvent : Event
    {
        private string cutScneId;
        public OnCutSceneSkipEvent()
        {

        }

        public override bool Filter(params object[] param)
        {
            return cutScneId == (string)param[0];
        }

        public override bool Parse()
        {
            cutScneId = Util.GetVarRefOrValue(mInfo, "id", VarValue.EType.String, mTrigger).GetString();
            return base.Parse();
        }
    }

    #endregion

    #region 剧情过渡
    [EventProxyAttribute("OnDelayMask")]
    public class OnDelayMaskEventProxy : EventProxy
    {
        public OnDelayMaskEventProxy()
        {

        }

        public override bool Subscribe()
        {
            Singleton<FadeMask>.Instance.StateChangedEvent += OnMaskEvent;
            return true;
        }

        void OnMaskEvent(FadeState state)
        {
            // The fade state is forwarded unchanged as the single payload value.
            Emit(state);
        }

        public override void Unsubscribe()
        {
            Singleton<FadeMask>.Instance.StateChangedEvent -= OnMaskEvent;
        }
    }

    #endregion

}
