/*
 * Turns the object's forward toward a target each frame, disabling itself when the target is
 * missing or the directions differ by under 0.02.
 */
using UnityEngine;

public class TestRotation : MonoBehaviour
{
    [SerializeField]
    Transform target;
    [Range(0, 2)]
    [SerializeField]
    float sencitivity;
    [SerializeField]
    Vector3 targetForward;

    void Update()
    {
        if(target == null)
        {
            enabled = false;
            return;
        }
        targetForward = target.position - transform.position;

        // Compares the unit direction with forward; one final Lerp step still runs this frame.
        if (Vector3.Distance(targetForward.normalized, transform.forward)<0.02f)
        {
            enabled = false;
        }
        transform.forward = Vector3.Lerp(transform.forward, targetForward, sencitivity * Time.deltaTime);
    }
}
