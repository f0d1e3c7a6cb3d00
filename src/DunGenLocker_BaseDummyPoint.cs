using UnityEngine;

/// <summary>
/// A marker in a dungeon room where the locker may place a door or a key; it keeps what was placed
/// on it.
/// </summary>
public class DunGenLocker_BaseDummyPoint : MonoBehaviour
{
    [HideInInspector]
    public GameObject createdGO;

    public void OnCreated(GameObject go)
    {
        createdGO = go;
    }
}
