/*
 * Reports favor value changes to scripts. The proxy listens to the favor manager callback and
 * emits the changed FavorObject and the change amount, dropping the behaviour type. The Event
 * passes when that object's ID equals the configured npc id.
 */
using MiraFen;
using Cyrivan.ModuleNs;
using Cyrivan.FavorSystemNs;

namespace RensaTia
{
    [EventProxyAttribute("LikabilityChange")]
    public class WhenLikabilityChangeProxy : EventProxy
    {
        public WhenLikabilityChangeProxy()
        {

        }

        public override bool Subscribe()
        {
            Module<FavorManager>.Self.OnFavorObjectValueChangeCB += LikabilityChangeHandler;
            return true;
        }

        void LikabilityChangeHandler(FavorObject likeObj, int behaviourType, int changeValue)
        {
            Emit(likeObj, changeValue);
        }

        public override void Unsubscribe()
        {
            Module<FavorManager>.Self.OnFavorObjectValueChangeCB -= LikabilityChangeHandler;
        }

    }

    [EventAttribute("LikabilityChange")]
    public class WhenLikabilityChange : Event
    {
        public WhenLikabilityChange()
        {

        }

        public override bool Filter(params object[] param)
        {
            FavorObject favorObj = (FavorObject)param[0];
            int npcId = CCType.GetNpcId(mInfo, mTrigger).GetInt();
            // The change amount in param[1] is not checked, so any change to that object matches,
            // whatever its size or sign.
            return favorObj.ID == npcId;
        }
    }
}
