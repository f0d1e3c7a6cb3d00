/*
 * Moves the object each frame on the horizontal plane along the camera's right and forward axes
 * from the Horizontal and Vertical inputs, turning it toward the move direction; Q raises it and E
 * lowers it at half the move speed.
 */
using UnityEngine;

public class MoveTest : MonoBehaviour
{
    public Transform cam;
    [Range(0, 128)]
    float rotateSpeed = 24;
    float moveSpeed = 12;
    [SerializeField]
    Vector3 motor = Vector3.zero;

    void Start ()
    {
        
    }
	
	void Update ()
    {
        float vertical = Input.GetAxis("Vertical");
        float horizontal = Input.GetAxis("Horizontal");
        motor = cam.right * horizontal + cam.forward * vertical;
        // Zeroing y keeps movement flat when the camera is pitched.
        motor.y = 0;
        this.transform.forward = Vector3.Lerp(transform.forward,motor, Time.deltaTime * rotateSpeed);
        this.transform.position += motor.normalized * moveSpeed * Time.deltaTime;

        if (Input.GetKey(KeyCode.Q))
        {
            transform.position += Vector3.up * moveSpeed * 0.5f * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.E))
        {
            transform.position -= Vector3.up * moveSpeed * 0.5f * Time.deltaTime;
        }
    }
}
