using Cyrivan;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs;
using Cyrivan.UISystemNs.Grid;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class UiScreensTests
    {
        [Fact]
        public void ScratchStore()
        {
            using (new StartedGame())
            {
                new GameObject("EventSystem").AddComponent<EventSystem>();
                EngineLoop.Tick(0.02f);
                GameObject root = new GameObject("UIRoot");
                GameObject store = GameUtils.AddChild(root, "Prefabs/StoreUI_NPC");
                store.GetComponent<Store_Npc_UI>().SetStoreId(1);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                GridPage wares = store.GetComponent<Store_Npc_UI>().storeGrid;
                System.Console.WriteLine(wares.allIcons[0].num.text + " " + wares.allIcons[1].num.text + " " + wares.allIcons[2].clickIcon.gameObject.activeSelf);
                ItemBag bag = Module<Player>.Self.bag;
                bag.ChangeMoney(100);
                System.Console.WriteLine("money " + bag.Money + " count " + bag.GetItemCount(1500000));
                wares.allIcons[0].OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Right });
                Store_Npc_BuySell buySell = store.GetComponentInChildren<Store_Npc_BuySell>(true);
                System.Console.WriteLine("window " + buySell.gameObject.activeSelf);
                buySell.ChangeCount(1);
                buySell.Confirm();
                EngineLoop.Tick(0.02f);
                System.Console.WriteLine("money " + bag.Money + " count " + bag.GetItemCount(1500000) + " stock " + wares.allIcons[0].num.text);
            }
        }
    }
}
