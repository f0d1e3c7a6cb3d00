using UnityEngine;

/// <summary>
/// Reports how many children its object has, at once and whenever the number changes.
/// </summary>
public class ChildrenViewer : MonoBehaviour
{
    private int count = -1;

    void Update()
    {
        if (transform.childCount != count)
        {
            count = transform.childCount;
            Debug.Log(name + " has " + count + " children");
        }
    }
}
