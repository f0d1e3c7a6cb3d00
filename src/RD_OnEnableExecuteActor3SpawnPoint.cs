/*
 * Calls spawnPoint.Spawn with monsterID every time this object is enabled.
 */
using UnityEngine;

public class RD_OnEnableExecuteActor3SpawnPoint : MonoBehaviour 
{
	public int monsterID;
	public RD_SpecialActor3SpawnPoint spawnPoint;
	void OnEnable()
	{
		spawnPoint.Spawn (monsterID);
	}
}
