/*
 * Each frame fades the button's alpha toward 1 when its parent's ButtonManager focuses it, else
 * toward 0.5.
 */
using UnityEngine;

namespace InterfaceMovement
{
	public class Button : MonoBehaviour
	{
		new Renderer renderer;
		public Button up, down, left, right;

		void Start()
		{
			renderer = GetComponent<Renderer>();
		}

		void Update()
		{
			var focused = transform.parent.GetComponent<ButtonManager>().focusedButton == this;
			var materialColor = renderer.material.color;
			// At 3 per second, fading between 0.5 and 1 takes about 0.17 seconds.
			materialColor.a = Mathf.MoveTowards( materialColor.a, focused ? 1.0f : 0.5f, Time.deltaTime * 3.0f );
			renderer.material.color = materialColor;
		}
	}
}
