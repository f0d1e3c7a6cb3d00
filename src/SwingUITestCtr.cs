using UnityEngine;

/// <summary>
/// Test view that only drives the two dial hands from a controller set in the inspector.
/// </summary>
public class SwingUITestCtr : MonoBehaviour
{
    [SerializeField]
    SwingForceCtr ctr;

    [SerializeField]
    Transform left;

    [SerializeField]
    Transform right;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (ctr != null && ctr.Gaming)
        {
            // Same mapping as the game screen: the controller angle minus 90 gives the hand's z
            // rotation.
            right.eulerAngles = Vector3.forward * (ctr.AngleRight - 90);
            left.eulerAngles = Vector3.forward * (ctr.AngleLeft - 90);
        }
    }
}
