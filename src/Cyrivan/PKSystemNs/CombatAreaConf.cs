/*
 * Holds the scene references for one combat area: dummy points for the player, rivals, camera path
 * and audiences, plus the audience area and the bounds collider.
 */
using UnityEngine;

namespace Cyrivan.PKSystemNs
{
	public class CombatAreaConf : MonoBehaviour 
	{
		public Transform playerDummyPoint;
		public Transform[] rivalDummyPoints;
		public Transform cameraOriginDummyPoint;
		public Transform cameraEndDummyPoint;
		public Transform[] audienceDummyPoints;
		public AudienceArea aduienceArea;
		public Collider boundsCollider;
	}
}
