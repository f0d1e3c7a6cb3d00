/*
 * CaiQuanType lists three choices. ICaiQuanAction plays the NPC's and the player's choice
 * animations, reports whether the player won, and exposes the NPC actor.
 */
using UnityEngine;

using Cyrivan.ActorNs;

namespace Cyrivan.CaiQuanNs
{
    public enum CaiQuanType 
    {
        Shitou, //石头
        Jiandao, //剪刀
        Bu,      //布
    }

    public interface ICaiQuanAction
    {
        void DoNpcCaiQuanAnim(CaiQuanType type);
        
        void DoPlayerCaiQuanAnim(CaiQuanType type);

        void CaiQuanEnd(bool playerWin);

        Actor GetNpcActor();
    }
}
