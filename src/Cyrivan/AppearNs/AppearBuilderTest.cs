/*
 * On start, makes this object the builder's root and combines the assigned renderers onto it.
 */
using UnityEngine;

namespace Cyrivan.AppearNs
{
	public class AppearBuilderTest : MonoBehaviour
	{

		[SerializeField]
		private SkinnedMeshRenderer[] smrs;

		void Start()
		{
			AppearBuilder.Instance.SetRoot(gameObject);
			AppearBuilder.Instance.BuildMesh(smrs);
		}


	}
}
