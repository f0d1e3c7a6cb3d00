/*
 * Checks item creation and stacking, equipment wear and its binary round trip, the item bar's
 * stack top-up and change events, the compound recipe table, machine ids across a save and load,
 * and IdCount and DoubleInt parsing. Every test but the last runs inside a StartedGame; the
 * parsing test needs none.
 */
using System.Collections.Generic;
using System.IO;
using Cyrivan;
using Cyrivan.ArchiveNs;
using Cyrivan.CompoundSystem;
using Cyrivan.ItemSystem;
using Xunit;

namespace Game.Tests
{
    public class ItemsTests
    {
        [Fact]
        public void ItemsAreMadeFromTheItemTableInStacksOfTheirLimit()
        {
            using (new StartedGame())
            {
                // 150 items are split at the stack limit into 99 and 51, leaving 99 - 51 = 48 room
                // in the second stack.
                ItemObject[] stacks = ItemObject.CreateItems(1500000, 150);
                Assert.Equal(new[] { 99, 51 }, System.Array.ConvertAll(stacks, it => it.Number));
                Assert.Equal(48, stacks[1].RemainCapacity());
                Assert.True(stacks[0].ItemBase.ContainsType(ItemType.Food));
                Assert.Equal(10, stacks[0].ItemBase.SellPrice.id0);
                // Unknown item id 42 gives null instead of stacks.
                Assert.Null(ItemObject.CreateItems(42, 1));
            }
        }

        [Fact]
        public void EquipmentWearsOutAndItsWearIsSaved()
        {
            using (new StartedGame())
            {
                ItemObject axe = ItemObject.CreateItem(1004001);
                ItemEquipmentCmpt equip = axe.GetComponent<ItemEquipmentCmpt>();
                Assert.Equal(20f, equip.MaxDurability);
                // Durability is 20: the first 19 uses return false, the 20th returns true as it
                // breaks the axe, and later uses return false.
                for (int i = 0; i < 19; i++)
                {
                    Assert.False(equip.ComsumeDurability());
                }
                Assert.True(equip.ComsumeDurability());
                Assert.True(equip.IsBroken());
                Assert.False(equip.ComsumeDurability());
                Assert.Null(ItemObject.CreateItem(1500000).GetComponent<ItemEquipmentCmpt>());

                MemoryStream stream = new MemoryStream();
                ItemObject.Serialize(new BinaryWriter(stream), axe);
                // The stream is rewound before reading; the loaded copy is still broken, so wear
                // is saved.
                stream.Position = 0;
                ItemObject loaded = ItemObject.Deserialize(new BinaryReader(stream));
                Assert.Equal(1004001, loaded.ItemDataId);
                Assert.True(loaded.GetComponent<ItemEquipmentCmpt>().IsBroken());
            }
        }

        [Fact]
        public void HotbarTopsUpStacksAndReportsChanges()
        {
            using (new StartedGame())
            {
                ItemBar bar = new ItemBar();
                List<int> changes = new List<int>();
                bar.OnItemChange += (id, count) => changes.Add(count);
                bar.SetItemObject(ItemObject.CreateItem(1500000, 90), 2);
                // 90 plus 10 overflows the limit of 99: nine fit and 1 is returned as left over.
                Assert.Equal(1, bar.AddItemCount(1500000, 10));
                Assert.Equal(99, bar.GetItemCount(1500000));
                bar.RemoveItem(bar.itemBarItems[2], 99);
                Assert.Null(bar.itemBarItems[2]);
                // Changes are reported as deltas: 90 set, 9 added, 99 removed.
                Assert.Equal(new[] { 90, 9, -99 }, changes.ToArray());
            }
        }

        [Fact]
        public void CompoundTableKeepsTheFirstRecipeOfABook()
        {
            using (new StartedGame())
            {
                List<CompoundItem> recipes = DbReader.Read<CompoundItem>(LocalDb.cur.ReadFullTable("Compound"));
                CompoundTable table = new CompoundTable();
                Assert.True(table.AddItem(recipes[0]));
                Assert.True(table.AddItem(recipes[1]));
                // Adding the same recipe again is refused and the table keeps two entries.
                Assert.False(table.AddItem(recipes[0]));
                Assert.Equal(2, table.Compounds.Length);

                CompoundItem axe = table.Compounds[0];
                Assert.Equal(EnumCompound.Equipment, axe.CompoundType);
                Assert.Equal(2, axe.RequireItem1.Number);
                Assert.Null(axe.RequireItem3);
                // The same recipe yields nothing for 0 but two items for 80.
                Assert.Empty(axe.CompoundObject(0));
                Assert.Equal(new[] { 1500000, 1500000 }, System.Array.ConvertAll(table.Compounds[1].CompoundObject(80), it => it.ItemDataId));
            }
        }

        [Fact]
        public void MachineIdsGoOnFromTheSave()
        {
            using (new StartedGame())
            {
                // Ids count up from 9000; the load restores the counter saved at 9002, so that id
                // is handed out again.
                Assert.Equal(9000, MachineMgr.Self.IdGenerator.Fetch());
                Assert.Equal(9001, MachineMgr.Self.IdGenerator.Fetch());
                Singleton<Archive>.Instance.SaveCurPlayer();
                Assert.Equal(9002, MachineMgr.Self.IdGenerator.Fetch());
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                Assert.Equal(9002, MachineMgr.Self.IdGenerator.Fetch());
            }
        }

        [Fact]
        public void IdCountListsParseMergeAndSort()
        {
            // The blank entry is skipped, spaces are allowed, and "5" with no count gets count 1;
            // "-1" yields an empty list.
            List<IdCount> list = IdCount.GetIdCountList("7_2, 3_1,,5", ',', '_');
            Assert.Equal(new[] { 7, 3, 5 }, list.ConvertAll(it => it.id).ToArray());
            Assert.Equal(1, list[2].count);
            Assert.Empty(IdCount.GetIdCountList("-1"));
            List<IdCount> merged = IdCount.MergeList(list, new List<IdCount> { new IdCount(3, 4), new IdCount(9, 1) });
            // Merging sums id 3 to 1 + 4 = 5 and adds id 9, while the input list keeps its count
            // of 1.
            Assert.Equal(5, merged.Find(it => it.id == 3).count);
            Assert.Equal(1, list[1].count);
            IdCount.SortList(merged);
            // Sorting orders by ascending id.
            Assert.Equal(new[] { 3, 5, 7, 9 }, merged.ConvertAll(it => it.id).ToArray());
            DoubleInt range = DoubleInt.ParseDoubleId("1-3", '-');
            Assert.Equal(3, range.id1);
            // A single number without a separator still gives id1, here 4.
            Assert.Equal(4, DoubleInt.ParseDoubleId("4").id1);
        }
    }
}
