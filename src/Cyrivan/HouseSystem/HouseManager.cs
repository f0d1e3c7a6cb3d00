/*
 * Module that keeps the player's house, recreated on every load, and exposes its sleep recovery
 * factor through a setter and a getter. Its Update, Serialize and Deserialize bodies are empty, so
 * reading the value after a load gives the PlayerHouse default of 0.75.
 */
using System.IO;
using UnityEngine;
using ItemAsset;
using Cyrivan.ArchiveNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.HouseSystem
{
    public class HouseManager : ArchivableUpdatableModule<HouseManager>
    {
        PlayerHouse playerHome;

        #region Module Manager
        protected override void  OnLoad()
        {
            base.OnLoad();
            playerHome = new PlayerHouse();
        }
        #endregion

        protected override void Update()
        {
            
            
        }

        public void SetPlayerSleepRecover(float recover)
        {
            // Needs OnLoad to have run first, since that is where playerHome is created.
            playerHome.sleepRecover = recover;
        }

        public float GetPlayerSleepRecover()
        {
            return playerHome.sleepRecover;
        }

        protected override void  Deserialize(BinaryReader r)
        {

        }

        protected override void  Serialize(BinaryWriter w)
        {

        }
    }

    #region HouseClassify
    public class HouseBase
    {

    }

    public class PlayerHouse : HouseBase
    {
        //sleep in player`s house, player`s recover
        public float sleepRecover = 0.75f;
    }
    #endregion
}
