/*
 * Drives all scripts each frame. Ids queued by AddToLoadList are loaded through the factory and
 * started on the next Tick, which then ticks every running script and ends those that finish or
 * throw. Global variables live in Vars as the outermost scope that triggers reach; Serialize and
 * Deserialize save and rebuild the whole state, reloading each script through the factory and
 * restoring its saved bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace MiraFen
{
    /// <summary>
    /// Runs the scripts: loads the ids asked for at the next tick (a script already running is
    /// not loaded twice), ticks the running ones, ends them (the before-end and end signals go out
    /// around the stop), and keeps the global variables. The event proxies live here.
    /// </summary>
    public class PsScriptMgr
    {
        private const int Version = 1;

        private Factory mFactory;
        /// <summary>
        /// Ids waiting to be loaded on the next Tick, without duplicates.
        /// </summary>
        private readonly List<int> mLoadList = new List<int>();
        /// <summary>
        /// Running scripts in start order.
        /// </summary>
        private readonly List<PsScript> mCurScript = new List<PsScript>();
        private readonly Dictionary<string, Variable> mVars = new Dictionary<string, Variable>();

        public EventProxyMgr _EventProxyMgr { get; private set; }

        public List<PsScript> CurScript { get { return mCurScript; } }

        public Dictionary<string, Variable> Vars { get { return mVars; } }

        public static PsScriptMgr Create(Factory factory)
        {
            PsScriptMgr mgr = new PsScriptMgr();
            mgr.mFactory = factory;
            mgr._EventProxyMgr = new EventProxyMgr(factory);
            return mgr;
        }

        public void AddToLoadList(int id)
        {
            // Duplicate ids are ignored, so asking twice in one frame loads once.
            if (!mLoadList.Contains(id))
            {
                mLoadList.Add(id);
            }
        }

        public void AddListToLoadList(List<int> ids)
        {
            if (ids == null)
            {
                return;
            }
            foreach (int id in ids)
            {
                AddToLoadList(id);
            }
        }

        public PsScript FindScriptById(int id)
        {
            return mCurScript.Find(s => s.Id == id);
        }

        /// <summary>
        /// Ends a running script with the given result at the next tick, or drops it from the
        /// load list when it has not started yet.
        /// </summary>
        public void CloseScript(int id, PsScript.EResult result)
        {
            mLoadList.Remove(id);
            PsScript script = FindScriptById(id);
            if (script != null)
            {
                // The script leaves the running list only when its next Tick returns Finished,
                // through End with both end signals.
                script.RequireStop(result);
            }
        }

        public void Tick()
        {
            // Event proxies are ticked before any script is loaded or run in this frame.
            _EventProxyMgr.Tick();
            if (mLoadList.Count > 0)
            {
                // Copied and cleared before loading, so ids queued while scripts start (for
                // example by a begin listener) wait for the next Tick instead of changing this
                // loop.
                List<int> ids = new List<int>(mLoadList);
                mLoadList.Clear();
                foreach (int id in ids)
                {
                    // An id already running is skipped, so a script never runs twice at once.
                    if (FindScriptById(id) != null)
                    {
                        continue;
                    }
                    PsScript script = Load(id);
                    // A script that loads but fails to start is stopped so its triggers stop
                    // listening, and it is never added or signalled; a null from Load was already
                    // logged.
                    if (script != null && script.Start())
                    {
                        mCurScript.Add(script);
                        InternalEvent.Instance.ScriptBegin(script);
                    }
                    else if (script != null)
                    {
                        script.Stop();
                    }
                }
            }

            // A copy, because End removes finished scripts from mCurScript during the loop.
            foreach (PsScript script in new List<PsScript>(mCurScript))
            {
                TickResult result;
                try
                {
                    result = script.Tick();
                }
                catch (Exception e)
                {
                    // An exception from any trigger ends only that script, with result Failed
                    // unless a stop was already asked for.
                    Debug.LogError("script " + script.Id + " failed: " + e);
                    script.RequireStop(PsScript.EResult.Failed);
                    result = TickResult.Finished;
                }
                if (result == TickResult.Finished)
                {
                    End(script);
                }
            }
        }

        private void End(PsScript script)
        {
            // Listeners see the script still in CurScript with its triggers still listening before
            // Stop; the end signal comes after it is removed.
            InternalEvent.Instance.ScriptEndBefore(script);
            script.Stop();
            mCurScript.Remove(script);
            Debug.Log("script " + script.Id + " ended: " + script.Result);
            InternalEvent.Instance.ScriptEnd(script);
        }

        private PsScript Load(int id)
        {
            // A null node means the factory has no script with that id.
            XmlNode info = mFactory.LoadScript(id);
            if (info == null)
            {
                Debug.LogError("no script " + id);
                return null;
            }
            PsScript script = new PsScript(this, id);
            // A parse failure drops the script; its triggers were never started.
            if (!script.Parse(mFactory, info))
            {
                Debug.LogError("script " + id + " does not parse");
                return null;
            }
            return script;
        }

        /// <summary>
        /// Stops every running script without the end signals and forgets the load list.
        /// </summary>
        public void Clear()
        {
            // Global variables and the event proxies are left as they are.
            foreach (PsScript script in mCurScript)
            {
                script.Stop();
            }
            mCurScript.Clear();
            mLoadList.Clear();
        }

        /// <summary>
        /// Global variables, the load list, then each running script by id with its state.
        /// </summary>
        public static byte[] Serialize(PsScriptMgr mgr)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                // Layout: version, global variables, load-list count and ids, running count, then
                // per script its id, byte length and state bytes.
                w.Write(Version);
                StoreVars(w, mgr.mVars);
                w.Write(mgr.mLoadList.Count);
                foreach (int id in mgr.mLoadList)
                {
                    w.Write(id);
                }
                w.Write(mgr.mCurScript.Count);
                foreach (PsScript script in mgr.mCurScript)
                {
                    // Each script's state goes to its own buffer first so its length can be
                    // written ahead of it; GetBuffer can be longer than the data, hence the
                    // explicit length.
                    MemoryStream state = new MemoryStream();
                    script.Store(new BinaryWriter(state));
                    w.Write(script.Id);
                    w.Write((int)state.Length);
                    w.Write(state.GetBuffer(), 0, (int)state.Length);
                }
                w.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Builds a manager from saved bytes: each script is parsed again from its file, given its
        /// saved state, and listens again where it waited (one whose file is gone is dropped). No
        /// begin signal goes out.
        /// </summary>
        public static PsScriptMgr Deserialize(Factory factory, byte[] data)
        {
            PsScriptMgr mgr = Create(factory);
            using (BinaryReader r = new BinaryReader(new MemoryStream(data)))
            {
                // Skips the version number.
                r.ReadInt32();
                RestoreVars(r, mgr.mVars);
                int count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    mgr.mLoadList.Add(r.ReadInt32());
                }
                count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    PsScript script = mgr.Load(r.ReadInt32());
                    // The state bytes are read even when the script could not be loaded, keeping
                    // the reader aligned for the next entry.
                    byte[] state = r.ReadBytes(r.ReadInt32());
                    if (script == null)
                    {
                        continue;
                    }
                    script.Restore(new BinaryReader(new MemoryStream(state)));
                    // Start after Restore enters the restored step, so only triggers saved while
                    // waiting listen again; its return value is ignored.
                    script.Start();
                    mgr.mCurScript.Add(script);
                }
            }
            return mgr;
        }

        public static void StoreVars(BinaryWriter w, Dictionary<string, Variable> vars)
        {
            List<KeyValuePair<string, Variable>> set = new List<KeyValuePair<string, Variable>>();
            foreach (KeyValuePair<string, Variable> kv in vars)
            {
                // Variables that never got a value are not saved, so they are absent after a
                // restore unless something creates them again.
                if (kv.Value.Value != null)
                {
                    set.Add(kv);
                }
            }
            w.Write(set.Count);
            foreach (KeyValuePair<string, Variable> kv in set)
            {
                w.Write(kv.Key);
                kv.Value.Value.Store(w);
            }
        }

        public static void RestoreVars(BinaryReader r, Dictionary<string, Variable> vars)
        {
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string name = r.ReadString();
                VarValue value = VarValue.Restore(r);
                Variable v;
                // An existing Variable is updated in place so references already held to it see
                // the restored value; unknown names get a new one.
                if (vars.TryGetValue(name, out v))
                {
                    v.Value = value;
                }
                else
                {
                    vars[name] = new Variable(value);
                }
            }
        }
    }
}
