using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.Festival.SnowBallFight
{
    /// <summary>
    /// The winter festival's snowball fight, in the festival's scene: a villager can be asked to
    /// it (DO) during the festival's activity, once a fight is not on.
    /// </summary>
    public class SnowBallMgr : MonoBehaviour
    {
        public static SnowBallMgr Instance { get; private set; }

        public EState state { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public bool CanDo()
        {
            return (state == EState.None || state == EState.Finish) && Module<FestivalMgr>.Self.festival == FestivalEnum.WinterSolstics && Module<FestivalMgr>.Self.HasActivity();
        }

        /// <summary>
        /// The fight gets ready.
        /// </summary>
        public void DO()
        {
            if (CanDo())
            {
                state = EState.Preparing;
            }
        }
    }
}
