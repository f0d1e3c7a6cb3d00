/*
 * Each frame glides this object toward the parent ButtonManager's focused button at 10 units per
 * second.
 */
using UnityEngine;

namespace InterfaceMovement
{
	public class ButtonFocus : MonoBehaviour
	{
		void Update()
		{
			var focusedPosition = transform.parent.GetComponent<ButtonManager>().focusedButton.transform.position;
			transform.position = Vector3.MoveTowards( transform.position, focusedPosition, Time.deltaTime * 10.0f );
		}
	}
}
