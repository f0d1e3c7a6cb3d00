/*
 * Drops herb items at a random terrain point near this spawn point and keeps them lying in place
 * and pickable. Spawn_Internal reads the radius, item id, audio path and height limit from args,
 * asks ItemDropManager for the drops and passes each one to ExecuteCallback. It always returns
 * null, and an empty audio path drops nothing.
 */
using UnityEngine;
using ItemAsset;
using Cyrivan.ItemDropNs;

public class RD_HerbsSpawnPoint : Cyrivan.SpawnPoint
{
	protected override GameObject Spawn_Internal (object[] args)
	{
		object type = args [0];
		float radius = (float)args [1];
		int spawnNum = (int)args [2];
		int spawnItemId = (int)args [3];
		string audioPath = args [4].ToString ();
		float heightLimit = (float)args [5];
		
		if (string.IsNullOrEmpty (audioPath)) {
			return null;
		}
		
		// The search starts 100 units above the point; if no terrain position is found within
		// radius, that raised point is used as is.
		Vector3 center = transform.position + Vector3.up * 100.0f;
		Vector3 posTerrain;
		if (!Cyrivan.GameUtils.GetRandomTerrainPos(out posTerrain, center, radius)) {
			Debug.LogWarning ("terrain cant find:" + center);
			posTerrain = center;
		}
		
		ItemDrop[] drops = Cyrivan.ModuleNs.Module<ItemDropManager>.Self.DropItemListById (spawnItemId, posTerrain, heightLimit, true, null, audioPath);
		foreach (var item in drops) 
		{
            // Removing the Rigidbody keeps each drop from falling or being pushed. mSpawnedGO ends
            // up holding only the last drop, which is the only one OnDestroy removes.
            Destroy(item.GetComponent<Rigidbody>());
            item.SetAutoDisappear(false,0);
            item.SetPickable(true);

			mSpawnedGO = item.gameObject;
			ExecuteCallback (mSpawnedGO);
		}
		return null;
	}

	void OnDestroy()
	{
		if(mSpawnedGO != null)
		{
			Destroy(mSpawnedGO);
		}
	}
}
