using Cyrivan;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs;
using Cyrivan.UISystemNs.MainMenu.PackageUI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class ScratchTests
    {
        [Fact]
        public void ScratchDrag()
        {
            using (new StartedGame())
            {
                new GameObject("EventSystem").AddComponent<EventSystem>();
                EngineLoop.Tick(0.02f);
                ItemBag bag = Module<Player>.Self.bag;
                for (int i = 0; i < 8; i++) System.Console.WriteLine("bar" + i + " " + (bag.itemBar.itemBarItems[i] == null ? "-" : bag.itemBar.itemBarItems[i].ItemDataId.ToString()));
                for (int i = 0; i < 5; i++) System.Console.WriteLine("bag" + i + " " + (bag.GetItem(0, i) == null ? "-" : bag.GetItem(0, i).ItemDataId + "x" + bag.GetItem(0, i).Number));
                GameObject root = new GameObject("UIRoot");
                GameObject menu = GameUtils.AddChild(root, "Prefabs/InGameMenu");
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                PackageUICtr page = menu.GetComponentInChildren<PackageUICtr>();
                bag.GetItems(0).AddItemObject(ItemObject.CreateItem(2000001, 3));
                EngineLoop.Tick(0.02f);
                for (int i = 0; i < 5; i++) System.Console.WriteLine("bag" + i + " " + (bag.GetItem(0, i) == null ? "-" : bag.GetItem(0, i).ItemDataId + "x" + bag.GetItem(0, i).Number) + " cell " + page.packageGrid.allIcons[i].num.text + " " + page.packageGrid.allIcons[i].clickIcon.gameObject.activeSelf);
                Transform dragItem = page.transform.Find("DragItem");
                page.packageGrid.allIcons[0].OnBeginDrag(new PointerEventData());
                System.Console.WriteLine("drag " + dragItem.gameObject.activeSelf);
                dragItem.position = page.packageGrid.allIcons[3].transform.position;
                page.packageGrid.allIcons[0].OnEndDrag(new PointerEventData());
                for (int i = 0; i < 5; i++) System.Console.WriteLine("bag" + i + " " + (bag.GetItem(0, i) == null ? "-" : bag.GetItem(0, i).ItemDataId + "x" + bag.GetItem(0, i).Number));
                page.packageGrid.allIcons[3].OnBeginDrag(new PointerEventData());
                dragItem.position = page.playerItemBar.GetSlotRectTrans(5).position;
                page.packageGrid.allIcons[3].OnEndDrag(new PointerEventData());
                for (int i = 0; i < 8; i++) System.Console.WriteLine("bar" + i + " " + (bag.itemBar.itemBarItems[i] == null ? "-" : bag.itemBar.itemBarItems[i].ItemDataId.ToString()));
            }
        }
    }
}
