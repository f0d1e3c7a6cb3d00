/*
 * Swaps a child model between prefab levels of detail according to a distance received through
 * IAgent. Each distance is scaled by the shared DistanceBias and mapped to the first level whose
 * threshold covers it, starting at the shared LevelBias. A change of level cancels any pending
 * load and starts a new one: asynchronous through ResMgr in play mode, synchronous from Resources
 * otherwise. Enabling registers with HotAreaModule; disabling unregisters, cancels and destroys
 * the model.
 */
using System;
using System.Collections.Generic;
using Cyrivan.HotAreaNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.CccLodNs
{
	public class CccLod : MonoBehaviour, IAgent
	{
		[Serializable]
		private class LodItem
		{
			public string prefabPath;

			public float distance = 20f;
		}

		private const int MaxLevelBias = 5;

		private const int InvalidLevel = -1;

		/// <summary>
		/// Shared by every instance: the lowest level index DistanceToIndex may pick, kept in 0..5
		/// by LevelBias.
		/// </summary>
		private static int indexBias;

		/// <summary>
		/// Shared multiplier on every incoming distance; values above 1 make objects act as if
		/// farther away.
		/// </summary>
		private static float distanceBias = 1f;

		[SerializeField]
		private float interval = 2f;

		[SerializeField]
		private LodItem[] items = new LodItem[1];

		private int curIndex = -1;

		private GameObject model;

		private object loadingHandler;

		public static float DistanceBias
		{
			get
			{
				return distanceBias;
			}
			set
			{
				distanceBias = value;
			}
		}

		public static int LevelBias
		{
			get
			{
				return indexBias;
			}
			set
			{
				indexBias = Mathf.Clamp(value, 0, 5);
			}
		}

		public float Interval
		{
			get
			{
				return interval;
			}
			set
			{
				interval = value;
			}
		}

		/// <summary>
		/// Refuses out-of-range indices and never removes the last remaining level.
		/// </summary>
		public bool DeleteItem(int index)
		{
			if (!IsValidIndex(index))
			{
				return false;
			}
			if (items.Length <= 1)
			{
				return false;
			}
			List<LodItem> list = new List<LodItem>(items);
			list.RemoveAt(index);
			items = list.ToArray();
			return true;
		}

		public void Sort()
		{
			// Ascending by distance, the order DistanceToIndex relies on; Array.Sort is unstable,
			// so equal distances may swap.
			Array.Sort(items, (LodItem item1, LodItem item2) => (item1.distance != item2.distance) ? ((item1.distance > item2.distance) ? 1 : (-1)) : 0);
		}

		/// <summary>
		/// Negative indices insert at the front; the new level has distance 20 and no path and is
		/// not sorted into place.
		/// </summary>
		public void InsertItem(int index)
		{
			List<LodItem> list = new List<LodItem>(items);
			if (index < 0)
			{
				index = 0;
			}
			list.Insert(index, new LodItem());
			items = list.ToArray();
		}

		public int GetItemCount()
		{
			return items.Length;
		}

		private bool IsValidIndex(int index)
		{
			if (index < 0 || index >= items.Length)
			{
				return false;
			}
			return true;
		}

		private LodItem this[int index]
		{
			get
			{
				if (!IsValidIndex(index))
				{
					return null;
				}
				return items[index];
			}
			set
			{
				if (!IsValidIndex(index))
				{
					throw new IndexOutOfRangeException("error index:" + index);
				}
				items[index] = value;
			}
		}

		public float GetDistance(int index)
		{
			LodItem lodItem = this[index];
			if (lodItem == null)
			{
				return 0f;
			}
			return lodItem.distance;
		}

		public string GetPath(int index)
		{
			LodItem lodItem = this[index];
			if (lodItem == null)
			{
				return null;
			}
			return lodItem.prefabPath;
		}

		public bool SetDistance(int index, float distance)
		{
			if (!IsValidIndex(index))
			{
				return false;
			}
			// Slots may hold null, as in the initial one-element array, so a fresh item is created
			// first.
			LodItem lodItem = this[index];
			if (lodItem == null)
			{
				lodItem = new LodItem();
				this[index] = lodItem;
			}
			lodItem.distance = distance;
			return true;
		}

		public bool SetPath(int index, string path)
		{
			if (!IsValidIndex(index))
			{
				return false;
			}
			LodItem lodItem = this[index];
			if (lodItem == null)
			{
				lodItem = new LodItem();
				this[index] = lodItem;
			}
			lodItem.prefabPath = path;
			return true;
		}

		private void CancelLoad()
		{
			Singleton<ResMgr>.Instance.CancelAsyncLoad(loadingHandler);
			loadingHandler = null;
		}

		/// <summary>
		/// The current model is destroyed before the path is checked, so a bad path leaves no
		/// model.
		/// </summary>
		private void LoadSync(string path)
		{
			if (model != null)
			{
				UnityEngine.Object.DestroyImmediate(model);
			}
			if (string.IsNullOrEmpty(path))
			{
				Debug.LogError("error lod prefab path", this);
				return;
			}
			GameObject gameObject = Resources.Load<GameObject>(path);
			if (gameObject == null)
			{
				Debug.LogErrorFormat(this, "error lod prefab path :{0}", path);
				return;
			}
			model = Create(gameObject);
		}

		private int GetPriority(float distance)
		{
			// Distance is clamped to whole units in 0..8999 and inverted, so nearer objects get
			// larger values: 0 gives 9999, 100 gives 9899, 8999 or more gives 1000.
			return 1000 + (8999 - Mathf.Clamp((int)distance, 0, 8999));
		}

		private void LoadAsync(string path, float distance)
		{
			loadingHandler = Singleton<ResMgr>.Instance.LoadAsync(path, OnLoad, false, GetPriority(distance));
		}

		/// <summary>
		/// Index -1 means no level: the model is removed, with DestroyImmediate outside play mode.
		/// An empty path only logs and keeps the old model.
		/// </summary>
		private void BeginLoad(float distance)
		{
			if (!IsValidIndex(curIndex))
			{
				if (model != null)
				{
					if (!Application.isPlaying)
					{
						UnityEngine.Object.DestroyImmediate(model);
					}
					else
					{
						UnityEngine.Object.Destroy(model);
					}
					model = null;
				}
				return;
			}
			string prefabPath = items[curIndex].prefabPath;
			if (string.IsNullOrEmpty(prefabPath))
			{
				Debug.LogError("lod path error", this);
			}
			else if (!Application.isPlaying)
			{
				LoadSync(prefabPath);
			}
			else
			{
				LoadAsync(prefabPath, distance);
			}
		}

		private GameObject Create(GameObject prefab)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(prefab, base.transform);
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			// Placed at this object's origin with unit scale; the hide flags keep the spawned
			// model out of saved scenes and builds.
			gameObject.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
			return gameObject;
		}

		/// <summary>
		/// A null or non-GameObject asset leaves the current model in place.
		/// </summary>
		private void OnLoad(UnityEngine.Object asset)
		{
			loadingHandler = null;
			GameObject gameObject = asset as GameObject;
			if (gameObject == null)
			{
				return;
			}
			if (model != null)
			{
				UnityEngine.Object.Destroy(model);
			}
			model = Create(gameObject);
		}

		private int DistanceToIndex(float distance)
		{
			// Searches from LevelBias, capped at the last index, for the first level whose
			// distance reaches the value: distances 20, 50, 100 with bias 1 map 10 to 1, 60 to 2
			// and 120 to -1.
			int num = Mathf.Min(items.Length - 1, indexBias);
			for (int i = num; i < items.Length; i++)
			{
				if (items[i].distance >= distance)
				{
					return i;
				}
			}
			return -1;
		}

		Vector3 IAgent.GetPos()
		{
			return GetPos();
		}

		float IAgent.GetInterval()
		{
			return interval;
		}

		void IAgent.Distance(float distance)
		{
			ApplyDistance(distance);
		}

		public Vector3 GetPos()
		{
			return base.transform.position;
		}

		public void ApplyDistance(float distance)
		{
			// 40 with DistanceBias 1.5 becomes 60, which is also used for load priority. Nothing
			// happens unless the level index changes.
			float distance2 = distance * distanceBias;
			int num = DistanceToIndex(distance2);
			if (curIndex != num)
			{
				CancelLoad();
				curIndex = num;
				BeginLoad(distance2);
			}
		}

		/// <summary>
		/// The IAgent members return position and interval and pass received distances to
		/// ApplyDistance.
		/// </summary>
		private void OnEnable()
		{
			Module<HotAreaModule>.Self.Add(this);
		}

		private void OnDisable()
		{
			Clear();
		}

		/// <summary>
		/// The module is null-checked before Remove. Resetting curIndex to -1 makes the next
		/// distance after re-enabling load a level even if it maps to the previous one.
		/// </summary>
		private void Clear()
		{
			CancelLoad();
			if (Module<HotAreaModule>.Self != null)
			{
				Module<HotAreaModule>.Self.Remove(this);
			}
			curIndex = -1;
			if (model != null)
			{
				UnityEngine.Object.Destroy(model);
				model = null;
			}
		}
	}
}
