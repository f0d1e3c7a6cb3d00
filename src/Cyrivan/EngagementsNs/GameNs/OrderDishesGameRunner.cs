using System.Collections.Generic;
using Cyrivan.MessageSystem;
using Cyrivan.OrderDishesNs;

namespace Cyrivan.EngagementsNs.GameNs
{
    /// <summary>
    /// Ordering dishes at the restaurant with the villager: the villager orders a number of dishes
    /// from the menu (between its food minimum and maximum, none it dislikes), which the waiter's
    /// lines name (CombineTalk); the result is the dishes ordered.
    /// </summary>
    public class OrderDishesGameRunner : EngagementGameRunner
    {
        OrderDishesGameResult result = new OrderDishesGameResult { orderedDishes = new List<OrderDishesDishesData>() };

        public override EngagementGameManager.GameType GameType
        {
            get { return EngagementGameManager.GameType.OrderDishesGame; }
        }

        public override EngagementGameResult Result
        {
            get { return result; }
        }

        public override void StartGame()
        {
            NpcOrderDishesGameInfo info = OrderDishedGameDataLoader.GetNpcOrderInfo(NpcId);
            int count = info == null ? 1 : UnityEngine.Random.Range(info.foodMinimum, info.foodMaximum + 1);
            result.orderedDishes = OrderDishedGameDataLoader.GetRandomDishes(NpcId, count, (OrderDishesDishesData.OrderDishesType[])System.Enum.GetValues(typeof(OrderDishesDishesData.OrderDishesType)));
            MessageManager.Instance.Dispatch("EngagementGameUI", new object[] { GameType, this }, DispatchType.IMME);
        }

        public override void ExitGame()
        {
            MessageManager.Instance.Dispatch("PopUiState", null, DispatchType.IMME);
        }

        public override void ResetGame()
        {
            result.orderedDishes.Clear();
        }

        /// <summary>
        /// The waiter's line takes the dishes ordered as {0}.
        /// </summary>
        public void CombineTalk(ref string title)
        {
            List<string> names = new List<string>();
            foreach (OrderDishesDishesData dish in result.orderedDishes)
            {
                names.Add(TextMgr.GetStr(dish.nameId));
            }
            title = string.Format(title, string.Join(", ", names.ToArray()));
        }
    }
}
