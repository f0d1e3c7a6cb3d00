/*
 * An editor helper that collects the slot transforms under this GameObject and fills or clears
 * them with test prefabs. Init walks the direct children. A child without a LayoutInfo becomes a
 * slot in tList, and a child with one becomes childLayout and is initialised recursively, so the
 * layouts form one chain. GetAllTransform and both exposed test methods walk that chain through
 * childLayout, so Init must run first; the test methods call it themselves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RensaTia
{
	public class LayoutInfo : MonoBehaviour
	{
		public GameObject[] TestPrefabAry;

		private List<Transform> tList;

		/// <summary>
		/// If several children carry a LayoutInfo, each one overwrites this field in turn, so only
		/// the last is kept and chained.
		/// </summary>
		private LayoutInfo childLayout;

		public void Init()
		{
			tList = new List<Transform>();
			for (int i = 0; i < base.transform.childCount; i++)
			{
				if (base.transform.GetChild(i).GetComponent<LayoutInfo>() == null)
				{
					tList.Add(base.transform.GetChild(i));
				}
				else
				{
					childLayout = base.transform.GetChild(i).GetComponent<LayoutInfo>();
					childLayout.Init();
				}
			}
		}

		public List<List<Transform>> GetAllTransform()
		{
			List<List<Transform>> list = new List<List<Transform>>();
			// This layout's slots come first, then one list for each chained layout whose Init has
			// run; a chain of three layouts gives three lists.
			list.Add(tList);
			for (LayoutInfo layoutInfo = this; layoutInfo.childLayout != null; layoutInfo = layoutInfo.childLayout)
			{
				if (layoutInfo.childLayout.tList != null)
				{
					list.Add(layoutInfo.childLayout.tList);
				}
			}
			return list;
		}

		[ExposeMethod("创建TestPrefab")]
		private void CreateTest()
		{
			Init();
			CreateTestPrefab(this);
			for (LayoutInfo layoutInfo = this; layoutInfo.childLayout != null; layoutInfo = layoutInfo.childLayout)
			{
				CreateTestPrefab(layoutInfo.childLayout);
			}
		}

		private void CreateTestPrefab(LayoutInfo li)
		{
			if (li.tList == null)
			{
				return;
			}
			if (TestPrefabAry == null)
			{
				Debug.LogError("Test prefab is null! ");
				return;
			}
			foreach (Transform t in li.tList)
			{
				// Only empty slots get prefabs, so a second run adds no copies; each empty slot
				// gets one instance of every prefab in the array.
				if (t.childCount == 0 && TestPrefabAry != null)
				{
					GameObject[] testPrefabAry = TestPrefabAry;
					foreach (GameObject original in testPrefabAry)
					{
						Cyrivan.GameUtils.AddChild(t.gameObject, original);
					}
				}
			}
		}

		[ExposeMethod("删除TestPrefab")]
		private void RemoveTest()
		{
			Init();
			RemoveTestPrefab(this);
			for (LayoutInfo layoutInfo = this; layoutInfo.childLayout != null; layoutInfo = layoutInfo.childLayout)
			{
				RemoveTestPrefab(layoutInfo.childLayout);
			}
		}

		private void RemoveTestPrefab(LayoutInfo li)
		{
			if (li.tList == null)
			{
				return;
			}
			foreach (Transform t in li.tList)
			{
				if (t.childCount > 0)
				{
					// Walks backwards because DestroyImmediate removes the child at once, which
					// shifts the later indices down.
					for (int num = t.childCount - 1; num >= 0; num--)
					{
						Object.DestroyImmediate(t.GetChild(num).gameObject);
					}
				}
			}
		}
	}
}
