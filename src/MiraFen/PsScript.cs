/*
 * Holds one loaded script: Parse builds its triggers from XML, Start puts each into its first
 * step, and the manager calls Tick every frame until it returns Finished, then calls Stop.
 * Script-scope variables live in Vars and are shared by all its triggers; Store and Restore handle
 * them together with each trigger's state, in trigger order.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace MiraFen
{
    /// <summary>
    /// A running script: its triggers, its script-scope variables and how it ended. It ends when
    /// an action asks it to stop (with a result), or by itself once every trigger is finished
    /// (result Max: none given).
    /// </summary>
    public class PsScript : Storeable
    {
        public enum EResult
        {
            Accomplished,
            Failed,
            Max,
        }

        private readonly PsScriptMgr mParent;
        private readonly int mId;
        private readonly List<Trigger> mTriggers = new List<Trigger>();
        private readonly Dictionary<string, Variable> mVars = new Dictionary<string, Variable>();
        private EResult mResult = EResult.Max;
        private bool mStopRequired;

        public PsScript(PsScriptMgr parent, int id)
        {
            mParent = parent;
            mId = id;
        }

        public int Id { get { return mId; } }

        public PsScriptMgr Parent { get { return mParent; } }

        public EResult Result { get { return mResult; } }

        public bool StopRequired { get { return mStopRequired; } }

        public Dictionary<string, Variable> Vars { get { return mVars; } }

        public bool Parse(Factory factory, XmlNode info)
        {
            foreach (XmlNode node in info.ChildNodes)
            {
                // Only children whose statement name is Trigger are kept, in document order, which
                // Restore relies on; the first trigger that fails to parse fails the whole script.
                if (Util.GetStmtName(node) == "Trigger")
                {
                    Trigger t = new Trigger(this, node);
                    if (!t.Parse(factory))
                    {
                        return false;
                    }
                    mTriggers.Add(t);
                }
            }
            return true;
        }

        public bool Start()
        {
            foreach (Trigger t in mTriggers)
            {
                // Stops at the first trigger that cannot start; the manager then stops the script
                // instead of running it.
                if (!t.Start())
                {
                    return false;
                }
            }
            return true;
        }

        public void RequireStop(EResult result)
        {
            // Only the first request counts, so a later Failed cannot overwrite an earlier
            // Accomplished.
            if (!mStopRequired)
            {
                mStopRequired = true;
                mResult = result;
            }
        }

        /// <summary>
        /// Ticks every trigger; Finished once a stop was asked for or no trigger runs.
        /// </summary>
        public TickResult Tick()
        {
            bool running = false;
            foreach (Trigger t in mTriggers)
            {
                // Checked before each trigger, so an action that stops the script keeps later
                // triggers from ticking in the same frame.
                if (mStopRequired)
                {
                    break;
                }
                if (t.Tick() == TickResult.Running)
                {
                    running = true;
                }
            }
            // Two triggers, one Finished and one Running, give Running; both Finished give
            // Finished.
            return mStopRequired || !running ? TickResult.Finished : TickResult.Running;
        }

        public void Stop()
        {
            foreach (Trigger t in mTriggers)
            {
                t.Stop();
            }
        }

        public void Store(BinaryWriter w)
        {
            PsScriptMgr.StoreVars(w, mVars);
            w.Write(mTriggers.Count);
            foreach (Trigger t in mTriggers)
            {
                t.Store(w);
            }
        }

        public void Restore(BinaryReader r)
        {
            PsScriptMgr.RestoreVars(r, mVars);
            int count = r.ReadInt32();
            // Triggers are matched by position, so the script must parse into the same triggers it
            // had when it was saved.
            for (int i = 0; i < count; i++)
            {
                mTriggers[i].Restore(r);
            }
        }
    }
}
