using System;
using System.Collections.Generic;
using System.IO;
using Cyrivan.LevelNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// Makes every actor from its template (the Actor table) under an instance id and keeps it by
    /// that id. An actor made in a scenario belongs to it: it is active only while that scenario
    /// is, and goes into the save if made so (the villagers); the rest (the player's actor, which
    /// the player saves, passing animals, duel rivals) follow no scenario and are not saved. A
    /// new game and leaving play destroy every actor.
    /// </summary>
    [ModuleRequire(typeof(ScenarioModule))]
    public class ActorMgr : ListScenarioObjectArchivableModule<ActorMgr, Actor>
    {
        private List<ActorInfo> infos;
        private Dictionary<int, Actor> actors = new Dictionary<int, Actor>();

        public static ActorMgr Instance
        {
            get { return Self; }
        }

        protected override void OnLoad()
        {
            base.OnLoad();
            infos = DbReader.Read<ActorInfo>(LocalDb.cur.ReadFullTable("Actor"), 32);
        }

        protected override void OnInit()
        {
            base.OnInit();
            DestroyAll();
        }

        protected override void OnTerminate()
        {
            DestroyAll();
            base.OnTerminate();
        }

        /// <summary>
        /// Null for a template id the table lacks.
        /// </summary>
        public ActorInfo GetActorInfo(int tmpltId)
        {
            return infos.Find(i => i.id == tmpltId);
        }

        /// <summary>
        /// Makes an actor of the template under the instance id; with a scenario it belongs to
        /// it, and archive puts it in the save. Null when the template or its prefab's Actor is
        /// missing. An actor already under the id is destroyed first.
        /// </summary>
        public Actor CreateActor(int id, int tmpltId, string scenarioName = null, bool archive = false)
        {
            Actor actor = Make(id, tmpltId);
            if (actor != null && !string.IsNullOrEmpty(scenarioName))
            {
                Add(actor, scenarioName, archive);
            }
            return actor;
        }

        /// <summary>
        /// Null for an id no live actor has.
        /// </summary>
        public Actor Get(int id)
        {
            Actor actor;
            return actors.TryGetValue(id, out actor) && actor != null ? actor : null;
        }

        public void Destroy(Actor actor)
        {
            if (actor == null)
            {
                return;
            }
            Actor kept;
            if (actors.TryGetValue(actor.id, out kept) && kept == actor)
            {
                actors.Remove(actor.id);
            }
            Remove(actor);
            Object.Destroy(actor.gameObject);
        }

        public void Foreach(Action<Actor> action)
        {
            Traversal(action, null);
        }

        /// <summary>
        /// Runs the action on each live actor the predicate takes (all of them when it is null).
        /// </summary>
        public void Traversal(Action<Actor> action, Predicate<Actor> predicate)
        {
            foreach (Actor actor in new List<Actor>(actors.Values))
            {
                if (actor != null && (predicate == null || predicate(actor)))
                {
                    action(actor);
                }
            }
        }

        /// <summary>
        /// Puts the actor at pos in the scenario; an actor that follows no scenario is only
        /// moved there.
        /// </summary>
        public new void MoveToScenario(Actor actor, string scenarioName, Vector3 pos)
        {
            if (Find(a => a == actor) != null)
            {
                base.MoveToScenario(actor, scenarioName, pos);
            }
            else
            {
                actor.gamePos = pos;
            }
        }

        /// <summary>
        /// The scenario the actor belongs to, null for one that follows none.
        /// </summary>
        public string GetScenarioName(Actor actor)
        {
            return Find(a => a == actor) != null ? actor.SceneName : null;
        }

        public void SpeakByVoiceId(int id, int voiceId)
        {
            Actor actor = Get(id);
            if (actor != null)
            {
                actor.SpeakByVoiceId(voiceId);
            }
        }

        private Actor Make(int id, int tmpltId)
        {
            ActorInfo info = GetActorInfo(tmpltId);
            if (info == null)
            {
                Debug.LogError("no actor template: " + tmpltId);
                return null;
            }
            GameObject obj = Object.Instantiate(Resources.Load<GameObject>(info.prefab));
            Actor actor = obj.GetComponent<Actor>();
            if (actor == null)
            {
                Debug.LogError("actor prefab has no Actor: " + info.prefab);
                Object.Destroy(obj);
                return null;
            }
            Destroy(Get(id));
            actor.id = id;
            actor.tmpltId = tmpltId;
            actor.actorName = TextMgr.GetStr(info.nameId);
            actor.Init(info.attrId, new ExpLevel(info.level));
            actor.SetDefaultSkillIds(info.skills);
            actor.SetBehaviorPath(info.behavior);
            actors[id] = actor;
            return actor;
        }

        private void DestroyAll()
        {
            foreach (Actor actor in new List<Actor>(actors.Values))
            {
                Destroy(actor);
            }
            actors.Clear();
        }

        /// <summary>
        /// Instance id, template id, then the actor's own data with its length before it, so an
        /// actor whose template is gone is skipped on load.
        /// </summary>
        protected override void SerializeItem(Actor item, BinaryWriter w)
        {
            w.Write(item.id);
            w.Write(item.tmpltId);
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter data = new BinaryWriter(stream))
                {
                    item.Serialize(data);
                }
                byte[] bytes = stream.ToArray();
                w.Write(bytes.Length);
                w.Write(bytes);
            }
        }

        protected override Actor DeserializeItem(BinaryReader r)
        {
            int id = r.ReadInt32();
            int tmpltId = r.ReadInt32();
            byte[] bytes = r.ReadBytes(r.ReadInt32());
            Actor actor = Make(id, tmpltId);
            if (actor != null)
            {
                using (BinaryReader data = new BinaryReader(new MemoryStream(bytes)))
                {
                    actor.Deserialize(data);
                }
            }
            return actor;
        }

        protected override void DestroyItem(Actor item)
        {
            Destroy(item);
        }
    }
}
