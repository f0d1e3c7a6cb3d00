using Cyrivan.GuildRanking;
using Cyrivan.ModuleNs;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The guild ranking board: the player's workshop's place, level and orders a day.
    /// </summary>
    public class GuildRankUICtr : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI ranking;
        [SerializeField]
        TextMeshProUGUI level;
        [SerializeField]
        TextMeshProUGUI orderCount;

        public void ShowRank()
        {
            GuildRankingManager guild = Module<GuildRankingManager>.Self;
            ranking.text = guild.GetPlayerRanking().ToString();
            level.text = guild.GetPlayerWorkshopRepLevel().ToString();
            orderCount.text = guild.GetPlayerReceiveOrderCount().ToString();
        }
    }
}
