using System.Collections.Generic;
using System.IO;
using Cyrivan.ArchiveNs;
using Cyrivan.Conversations;
using Cyrivan.ModuleNs;

namespace Cyrivan.PlayerAbilityNs
{
    /// <summary>
    /// The player's ability points and the ability table (Player_Ability: tree, group and item of
    /// each ability, its point limit and its feature modifiers). The player gains a point per
    /// level; points put into abilities drive their modifiers. An NPC can reset the abilities: the
    /// reset talk asks whether to take back the points put in (none: no talk), and choosing the
    /// first answer returns them all.
    /// </summary>
    public class PlayerAbilityModule : ArchivableModule<PlayerAbilityModule>
    {
        // The reset question: a segment whose choices are "yes" then "no"; its text holds {0} for
        // the points to take back.
        const string ResetTalk = "781_1";
        const int ResetCId = 781;

        AbilityTable table = new AbilityTable();
        int totalPoint;

        public int TotalPoint
        {
            get { return totalPoint; }
        }

        public int FreePoint
        {
            get { return totalPoint - AssignedPoint; }
        }

        int AssignedPoint
        {
            get
            {
                int point = 0;
                ForEachItem(item => point += item.Point);
                return point;
            }
        }

        protected override void OnLoad()
        {
            base.OnLoad();
            foreach (AbilityData data in DbReader.Read<AbilityData>(LocalDb.cur.ReadFullTable("Player_Ability")))
            {
                if (table.Length <= data.treeIndex)
                {
                    table.Length = data.treeIndex + 1;
                }
                AbilityTree tree = table[data.treeIndex] ?? (table[data.treeIndex] = new AbilityTree());
                if (tree.Length <= data.groupIndex)
                {
                    tree.Length = data.groupIndex + 1;
                }
                AbilityGroup group = tree[data.groupIndex] ?? (tree[data.groupIndex] = new AbilityGroup());
                if (group.Length <= data.itemIndex)
                {
                    group.Length = data.itemIndex + 1;
                }
                group[data.itemIndex] = new AbilityItem(data);
            }
            table.Init();
        }

        protected override void OnInit()
        {
            base.OnInit();
            totalPoint = 0;
            ForEachItem(item =>
            {
                item.relatedModifierId.Clear();
                item.InitPoint(0);
            });
            table.Update();
            Module<ConversationManager>.Self.Eventor += OnConversation;
        }

        protected override void OnTerminate()
        {
            Module<ConversationManager>.Self.Eventor -= OnConversation;
            base.OnTerminate();
        }

        public void GainPoint(int point)
        {
            totalPoint += point;
        }

        /// <summary>
        /// For saves made before points were kept: the total is set from the level.
        /// </summary>
        public void SetTotalPointForFixing(int point)
        {
            totalPoint = point;
        }

        public DialogOne GetResetTalk()
        {
            if (AssignedPoint <= 0)
            {
                return null;
            }

            return DialogUnit.GetDialogOneFromUnitStr(ResetTalk);
        }

        public void GetTileAndChoice(ref string title, ref List<string> choiceList)
        {
            title = string.Format(title, AssignedPoint);
        }

        void OnConversation(ConversationManager.Args args)
        {
            if (args.type == ConversationManager.Args.EType.EndChoiceBeforeClear && args.curCId == ResetCId && args.SelectIndex == 0)
            {
                ResetPoint();
            }
        }

        void ResetPoint()
        {
            ForEachItem(item => item.SetPoint(0));
            table.Update();
        }

        void ForEachItem(System.Action<AbilityItem> action)
        {
            for (int i = 0; i < table.Length; i++)
            {
                for (int j = 0; j < table[i].Length; j++)
                {
                    for (int k = 0; k < table[i][j].Length; k++)
                    {
                        if (table[i][j][k] != null)
                        {
                            action(table[i][j][k]);
                        }
                    }
                }
            }
        }

        protected override void Serialize(BinaryWriter w)
        {
            w.Write(totalPoint);
            List<int> points = new List<int>();
            ForEachItem(item => points.Add(item.Point));
            w.Write(points.Count);
            foreach (int point in points)
            {
                w.Write(point);
            }
        }

        protected override void Deserialize(BinaryReader r)
        {
            totalPoint = r.ReadInt32();
            int count = r.ReadInt32();
            int[] points = new int[count];
            for (int i = 0; i < count; i++)
            {
                points[i] = r.ReadInt32();
            }
            int index = 0;
            ForEachItem(item => item.SetPoint(index < count ? points[index++] : 0));
            table.Update();
        }
    }
}
