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

        [Fact]
        public void ScratchAutomata()
        {
            using (new StartedGame())
            {
                new GameObject("EventSystem").AddComponent<EventSystem>();
                EngineLoop.Tick(0.02f);
                Module<Player>.Self.bag.AddItem(2000001, 10);
                Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("AutomataMachine", new object[] { 0, 1, 0, false }, Cyrivan.MessageSystem.DispatchType.MANUAL, 2f);
                GameObject root = new GameObject("UIRoot");
                GameObject menu = GameUtils.AddChild(root, "Prefabs/AutomataMachine");
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Transform recipes = menu.transform.Find("Recipes");
                System.Console.WriteLine("recipes " + recipes.childCount);
                AutomataMachineMenuCtr ctr = menu.GetComponent<AutomataMachineMenuCtr>();
                ctr.AddFuel();
                NumberSelectCtr picker = menu.GetComponentInChildren<NumberSelectCtr>(true);
                System.Console.WriteLine("picker " + (picker != null));
                picker.Exit(true);
                ctr.StartAutomata();
                picker = menu.transform.Find("NumberSelect").GetComponentInChildren<NumberSelectCtr>(true);
                picker.Add(1);
                picker.Exit(true);
                System.Console.WriteLine("bag " + Module<Player>.Self.bag.GetItemCount(2000001));
            }
        }
    
        [Fact]
        public void ScratchMenu()
        {
            using (new StartedGame())
            {
                new GameObject("EventSystem").AddComponent<EventSystem>();
                EngineLoop.Tick(0.02f);
                Module<Player>.Self.bag.AddItem(2000001, 3);
                Module<Player>.Self.bag.AddItem(1500000, 2);
                GameObject root = new GameObject("UIRoot");
                GameObject menu = GameUtils.AddChild(root, "Prefabs/InGameMenu");
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                var bagPage = menu.GetComponentInChildren<Cyrivan.UISystemNs.MainMenu.PackageUI.PackageUICtr>();
                System.Console.WriteLine("bag page " + (bagPage != null) + " " + bagPage.packageGrid.allIcons[0].num.text);
                menu.GetComponent<Cyrivan.UISystemNs.MainMenu.MainMenuUICtr>().ShowPage(Cyrivan.UISystemNs.MainMenu.MainMenuPage.Synthesis, true);
                EngineLoop.Tick(0.02f);
                var synth = menu.GetComponentInChildren<SynthesisUICtr>();
                System.Console.WriteLine("synth " + (synth != null));
            }
        }
    }
}
