/*
 * Draws a fan of debug rays every frame, also in edit mode, from half a unit above the object: red
 * up to a hit within dis, white to full length otherwise.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestDir : MonoBehaviour
{
    [Range(0, 15)]
    [SerializeField]
    float dis = 0;
    [Range(0, 100)]
    [SerializeField]
    int angle = 0;

    void Start ()
    {
   
    }

	void Update ()
    {
        RaycastHit raycastHit = new RaycastHit();
        Vector3 targetDir = this.transform.position + Vector3.up * 0.5f;
        // The loop runs i from -angle to angle-1, so angle 3 casts six rays, each tilted by
        // right*0.01*i.
        for (int i = -angle; i < angle; i++)
        {
            Ray ray = new Ray(targetDir, (transform.forward + transform.right * 0.01f * i).normalized * dis);
            if (Physics.Raycast(ray, out raycastHit, dis, 257))
            {
                Debug.DrawLine(targetDir, raycastHit.point, Color.red);
            }
            else
            {
                Debug.DrawLine(ray.origin, ray.origin + ray.direction.normalized * dis);
            }
        }
        
    }
}
