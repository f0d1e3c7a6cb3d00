/*
 * Spawns prefab copies at random points inside a sphere of radius areaRange around this object and
 * sets their AutoFollow target to followTarget; exposed methods drop one, repeat drops every
 * autoDrop seconds, or stop.
 */
using UnityEngine;
using Cyrivan;

public class TestFollow : MonoBehaviour
{

    [SerializeField]
    GameObject followTarget;
    [SerializeField]
    GameObject prefab;
    [Range(0, 1000)]
    [SerializeField]
    float areaRange = 1;
    [SerializeField]
    float autoDrop = 1;
    [ExposeMethod("掉落测试")]
    void DropItem()
    {
        Vector3 pos = transform.position + Random.insideUnitSphere * areaRange;
        var go = GameUtils.AddChild(null, prefab, false);
        // The prefab must carry an AutoFollow component for this assignment.
        go.GetComponent<AutoFollow>().target = followTarget.transform;
        go.transform.position = pos;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, areaRange);
    }

    [ExposeMethod("自动掉落")]
    void AutoDrop()
    {
        InvokeRepeating("DropItem", 0, autoDrop);
    }

    [ExposeMethod("停止掉落")]
    void StopDrop()
    {
        CancelInvoke("DropItem");
    }
}
