/*
 * Runs one rule as a small state machine: Parse builds its event group, condition tree and action
 * list from XML; Start begins listening; OnMsg moves a waiting trigger to Comparing; Tick checks
 * the conditions, runs the actions and picks the next step. Variables are found through three
 * scopes (trigger, script, global), and Store and Restore save the step, the queued extra event
 * hits, the trigger's variables and the event group's state.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace MiraFen
{
    /// <summary>
    /// One rule of a script: wait for one of its events (none: start at once), check its
    /// conditions (an Or of Ands; none: pass), run its actions in order. A trigger with
    /// repeat="true" waits again afterwards; else it is finished.
    /// </summary>
    public class Trigger : Event.IMsgHandler, Storeable
    {
        private readonly PsScript mParent;
        private readonly XmlNode mInfo;
        private EventGroup mEvents;
        private ConditionOr mConditions;
        /// <summary>
        /// Actions run in XML order, all within one Tick.
        /// </summary>
        private readonly List<ActionImmediate> mActions = new List<ActionImmediate>();
        private readonly Dictionary<string, Variable> mVars = new Dictionary<string, Variable>();
        private bool mRepeat;
        private ETriggerStep mStep = ETriggerStep.EventListenning;
        /// <summary>
        /// Multi-mode events that arrived while the trigger was busy; each one runs it once more.
        /// </summary>
        private int mPending;

        public Trigger(PsScript parent, XmlNode info)
        {
            mParent = parent;
            mInfo = info;
        }

        public PsScript Parent { get { return mParent; } }

        public string Name { get; private set; }

        public ETriggerStep Step { get { return mStep; } }

        public bool Parse(Factory factory)
        {
            Name = Util.GetString(mInfo, "name");
            mRepeat = Util.GetBool(mInfo, "repeat");
            foreach (XmlNode node in mInfo.ChildNodes)
            {
                // Other child names are skipped; a second Event or Condition child replaces the
                // first.
                switch (Util.GetStmtName(node))
                {
                    case "Event":
                        mEvents = new EventGroup();
                        mEvents.SetInfo(factory, node);
                        mEvents.SetTrigger(this);
                        mEvents.Parse();
                        mEvents.SetMsgHndler(this);
                        break;
                    case "Condition":
                        mConditions = new ConditionOr();
                        mConditions.SetInfo(factory, node);
                        mConditions.SetTrigger(this);
                        mConditions.Parse();
                        break;
                    case "Action":
                        foreach (XmlNode a in node.ChildNodes)
                        {
                            // Whitespace and comments inside Action are skipped; only elements
                            // become actions.
                            if (a.NodeType != XmlNodeType.Element)
                            {
                                continue;
                            }
                            // An unknown action name or a failed action parse fails the trigger,
                            // and with it the whole script.
                            ActionImmediate action = factory.CreateAction(Util.GetStmtName(a));
                            if (action == null)
                            {
                                Debug.LogError("unknown action " + a.Name + " in trigger " + Name + " of script " + mParent.Id);
                                return false;
                            }
                            action.SetInfo(factory, a);
                            action.SetTrigger(this);
                            if (!action.Parse())
                            {
                                Debug.LogError("bad action " + a.OuterXml + " in script " + mParent.Id);
                                return false;
                            }
                            mActions.Add(action);
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Enters the step it is in (after a load, the restored one): a waiting trigger listens.
        /// </summary>
        public bool Start()
        {
            // A trigger restored in Comparing, ActionRunning or Finished does not listen again; it
            // resumes from that step on its next Tick.
            if (mStep == ETriggerStep.EventListenning)
            {
                // Without events the trigger goes straight to Comparing, so it can fire on the
                // first Tick.
                if (mEvents == null)
                {
                    mStep = ETriggerStep.Comparing;
                }
                else if (!mEvents.Init())
                {
                    // Init returning false fails the trigger's start, and so the script's.
                    Debug.LogError("trigger " + Name + " of script " + mParent.Id + " has an event nobody sends");
                    return false;
                }
            }
            return true;
        }

        public void Stop()
        {
            if (mEvents != null)
            {
                mEvents.Reset();
            }
        }

        void Event.IMsgHandler.OnMsg(Event e)
        {
            // The first event while waiting moves it to Comparing.
            if (mStep == ETriggerStep.EventListenning)
            {
                mStep = ETriggerStep.Comparing;
            }
            else if (e.Mode == Event.EMode.Multi)
            {
                // While comparing or acting, a Multi event queues one more run and any other mode
                // is dropped: two Multi hits during ActionRunning leave mPending at 2, giving two
                // more runs.
                mPending++;
            }
        }

        public TickResult Tick()
        {
            if (mStep == ETriggerStep.Comparing)
            {
                // Failing conditions send it back to waiting; with no events it stays in Comparing
                // and checks again every Tick.
                if (mConditions == null || mConditions.Do())
                {
                    mStep = ETriggerStep.ActionRunning;
                }
                else if (mEvents != null)
                {
                    mStep = ETriggerStep.EventListenning;
                }
            }
            if (mStep == ETriggerStep.ActionRunning)
            {
                foreach (ActionImmediate action in mActions)
                {
                    action.Do();
                    // An action that asks the script to stop cuts the rest of the list short,
                    // though the step still moves on below.
                    if (mParent.StopRequired)
                    {
                        break;
                    }
                }
                mStep = ETriggerStep.Finished;
                // Queued Multi hits come first: the next Tick compares again without waiting for a
                // new event.
                if (mPending > 0)
                {
                    mPending--;
                    mStep = ETriggerStep.Comparing;
                }
                else if (mRepeat && mEvents != null)
                {
                    // A repeating trigger without events finishes like any other.
                    mStep = ETriggerStep.EventListenning;
                }
                else
                {
                    // Finishing resets the event group so it stops listening.
                    Stop();
                }
            }
            return mStep == ETriggerStep.Finished ? TickResult.Finished : TickResult.Running;
        }

        /// <summary>
        /// Adds a variable to the given scope, or gives the one that scope already holds.
        /// </summary>
        public Variable AddVar(string name, Variable.EScope scope)
        {
            // Any scope other than Trigger and Script goes to the manager's global variables.
            Dictionary<string, Variable> vars = scope == Variable.EScope.Trigger ? mVars
                : scope == Variable.EScope.Script ? mParent.Vars : mParent.Parent.Vars;
            Variable v;
            if (!vars.TryGetValue(name, out v))
            {
                // A new variable starts with no value, which Functor treats as unset and StoreVars
                // does not save.
                v = new Variable(null);
                vars[name] = v;
            }
            return v;
        }

        /// <summary>
        /// The trigger's variable of that name; with searchUp, else the script's, else the global.
        /// </summary>
        public Variable GetVar(string name, bool searchUp)
        {
            Variable v;
            if (mVars.TryGetValue(name, out v))
            {
                return v;
            }
            // Script scope is tried first, so a script variable hides a global one of the same
            // name.
            if (searchUp && (mParent.Vars.TryGetValue(name, out v) || mParent.Parent.Vars.TryGetValue(name, out v)))
            {
                return v;
            }
            // Null when no scope searched holds the name.
            return null;
        }

        public void Store(BinaryWriter w)
        {
            w.Write((int)mStep);
            w.Write(mPending);
            PsScriptMgr.StoreVars(w, mVars);
            // The event group's state is written only when the trigger has one, so Restore must
            // see the same parsed structure to read the same bytes.
            if (mEvents != null)
            {
                mEvents.Store(w);
            }
        }

        public void Restore(BinaryReader r)
        {
            mStep = (ETriggerStep)r.ReadInt32();
            mPending = r.ReadInt32();
            PsScriptMgr.RestoreVars(r, mVars);
            if (mEvents != null)
            {
                mEvents.Restore(r);
            }
        }
    }
}
