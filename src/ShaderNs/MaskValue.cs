/*
 * After enabling, fades a named float material property on every child renderer from one value to
 * another over delay seconds, then switches itself off.
 */
using UnityEngine;

namespace ShaderNs
{
	public class MaskValue : MonoBehaviour
	{
		[SerializeField]
		string maskVariable;
		
		[SerializeField]
		float from;
		
		[SerializeField]
		float to;
		
		[SerializeField, Range(0.1f, 10.0f)]
		float delay;
		
		float time;
		
		Renderer[] renders;
		
		public void SetMaskValue(string variable, float from, float to, float delay)
		{
			maskVariable = variable;
			this.from = from;
			this.to = to;
			this.delay = delay;
		}
		
		[ExposeMethod]
		void OnEnable()
		{
			time = 0;
			renders = GetComponentsInChildren<Renderer>();
			
			if (renders != null) {
				foreach (var r in renders) {
					if (r != null) {
						// Reading material gives each renderer its own material instance, so these
						// writes leave shared materials unchanged.
						r.material.SetFloat("_UseAO", 0);
					}
				}
			}
		}
		
		void Update()
		{
			time += Time.deltaTime;
			
			if (time > delay) {
				enabled = false;
			}
			
			// Linear blend: with from 0, to 1 and delay 2, half a second in gives 0.25.
			float t = from + (to - from) * time / delay;
			
			foreach (var r in renders) {
				if (r != null) {
					r.material.SetFloat(maskVariable, t);
				}
			}
		}
	}
}
