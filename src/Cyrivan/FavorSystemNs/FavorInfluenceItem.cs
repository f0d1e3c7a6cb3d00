/*
 * Keeps, for one NPC, the feature modifiers that its relationship level grants in step with that
 * level. GetParams reads the parameter strings for a level from the reference data. UpdateModifier
 * compares them with runningData, removes modifiers no longer listed and adds missing ones through
 * FeatureModule, so runningData holds the modifier ids this item added.
 */
using System.Collections.Generic;
using System.Linq;
using Cyrivan.DB;
using Cyrivan.FeatureNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.FavorSystemNs
{
    public struct RunningInfluence
    {
        public string param;
        public int relatedModifierId;

        /// <summary>
        /// Pairs a parameter string with the id FeatureModule returned for it, which RemoveModifier
        /// later needs.
        /// </summary>
        public RunningInfluence(string param, int relatedModifierId)
        {
            this.param = param;
            this.relatedModifierId = relatedModifierId;
        }
    }

    public class FavorInfluenceItem
    {
        public int npcId;
        public List<FavorRelationInfluenceData> refData;
        public List<RunningInfluence> runningData = new List<RunningInfluence>();

        public FavorInfluenceItem(int npcId, List<FavorRelationInfluenceData> refData)
        {
            this.npcId = npcId;
            this.refData = refData;
        }

        /// <summary>
        /// For each reference entry, scans relationParamsList from the end and takes the first tier
        /// whose relationship rId meets or exceeds, so at most one tier per entry contributes.
        /// Entries with no qualifying tier add nothing, and repeats across entries are kept.
        /// </summary>
        public List<string> GetParams(FavorRelationshipId rId)
        {
            var info = new List<string>();
            foreach (var list in refData)
            {
                var t = list.relationParamsList;
                for (int i = t.Count - 1; i >= 0; i--)
                {
                    if (FavorRelationshipUtil.CompareFavorRelation(rId, (FavorRelationshipId)t[i].value1) >= 0)
                    {
                        if (t[i].value2 != null)
                            info.AddRange(t[i].value2.ToList());
                        break;
                    }
                }
            }

            return info;
        }

        public void RemoveModifier(RunningInfluence data)
        {
            Module<FeatureModule>.Self.RemoveModifier(data.relatedModifierId);
            runningData.Remove(data);
        }

        public void AddModifier(string param)
        {
            // 固定优先级及数值
            int modifierId = Module<FeatureModule>.Self.AddModifier(param, 1);
            // A result of -1 records nothing, so the next UpdateModifier tries to add the param
            // again.
            if (modifierId != -1)
            {
                runningData.Add(new RunningInfluence(param, modifierId));
            }
        }

        public void UpdateModifier(FavorRelationshipId rId)
        {
            var newParam = GetParams(rId);
            // Runs backwards because RemoveModifier deletes from runningData inside the loop.
            for (int i = runningData.Count - 1; i >= 0; i--)
            {
                if (!newParam.Contains(runningData[i].param))
                    RemoveModifier(runningData[i]);
            }

            for (int i = 0; i < newParam.Count; i++)
            {
                // Skips params already running, so a param that GetParams lists twice still gets
                // one modifier.
                if (runningData.FindAll(it => it.param == newParam[i]).Count == 0)
                    AddModifier(newParam[i]);
            }
        }
    }
}
