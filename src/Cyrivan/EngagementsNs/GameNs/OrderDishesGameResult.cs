/*
 * Carries the dishes ordered in a finished game and identifies itself with the OrderDishesGame
 * value of EngagementGameManager.GameType.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan.OrderDishesNs;

namespace Cyrivan.EngagementsNs.GameNs
{
    public class OrderDishesGameResult : EngagementGameResult
    {
        public List<OrderDishesDishesData> orderedDishes;

        public override EngagementGameManager.GameType GameType
        {
            get { return EngagementGameManager.GameType.OrderDishesGame; }
        }
    }
}
