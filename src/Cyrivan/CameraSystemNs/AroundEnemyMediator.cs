using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// The enemies that the battle-locked camera keeps in frame; whoever pushes the camera keeps
    /// the list up to date.
    /// </summary>
    public class AroundEnemyMediator
    {
        public List<Transform> EnemiesList = new List<Transform>();
    }

    public class BattleLockedCameraArg
    {
        public AroundEnemyMediator AroundEnemyMediator { get; set; }
    }
}
