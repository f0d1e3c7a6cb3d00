/*
 * Pulls this object toward an assigned target every frame, also in edit mode, orbiting it around
 * the target on the world Z axis and destroying it once it comes closer than meetDistance.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoFollow : MonoBehaviour
{
    [HideInInspector]
    public Transform target = null;
    [Range(0, 1000)]
    [SerializeField]
    float meetDistance = 20;
    [Range(0, 10)]
    [SerializeField]
    float speed = 1;

    void Update()
    {
        if(target != null)
        {
            if(Vector3.Distance(transform.position, target.position) < meetDistance)
            {
                Destroy(gameObject);
            }

            // The Lerp factor deltaTime*speed closes a fraction of the remaining gap, so approach
            // slows near the target.
            transform.position = Vector3.Lerp(transform.position, target.transform.position, Time.deltaTime*speed);
            transform.RotateAround(target.transform.position, Vector3.forward, Time.deltaTime * 500);
        }
    }
}
