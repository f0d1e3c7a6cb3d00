/*
 * Combines skinned mesh parts into one SkinnedMeshRenderer on a root model given through SetRoot,
 * which must come before any build because FetchTargetSmr and FindBones read mModel. Parts come
 * either as renderers or as strings naming a Resources path and a child model; PartInfo parses the
 * strings and GetElement loads them. Each part's submeshes are merged into the target's shared
 * mesh and its materials are appended. The part's bones are then remapped by name onto transforms
 * under the root. One lazily created instance holds the root between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;


namespace Cyrivan.AppearNs
{
	//使用方式
	//1、获取实例。
	//2、设定好需要替换的对象 SetRoot
	//3、BuildMesh 以smr的方式传入parts
	//4、CloneSmr 将目标对象的Mesh部分替换为传入的smr
	//5、Build 传入parts字符串的方式

	public class AppearBuilder
	{
		#region static method
		/// <summary>
		/// Created on first access and shared, so the root set by one caller is the root every
		/// later build uses.
		/// </summary>
		private static AppearBuilder instance;

		public static AppearBuilder Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new AppearBuilder();
				}
				return instance;
			}
		}
		#endregion

		/// <summary>
		/// Root model searched for bones and given the combined renderer; null until SetRoot is
		/// called.
		/// </summary>
		private GameObject mModel;


		#region public method
		/// <summary>
		/// Resolves each string to a renderer, logging and skipping any that fail, then combines
		/// the survivors into targetSmr.
		/// </summary>
		public void BuildMesh(IEnumerable<string> partInfos, SkinnedMeshRenderer targetSmr)
		{
			List<SkinnedMeshRenderer> smrList = new List<SkinnedMeshRenderer>(1);

			foreach (string partInfo in partInfos)
			{
				SkinnedMeshRenderer smr = GetMesh(partInfo);
				if (null == smr)
				{
					Debug.LogError("part has no SkinnedMeshRenderer:" + partInfo);
					continue;
				}
				smrList.Add(smr);
			}
			BuildMesh(smrList, targetSmr);
		}

		public void BuildMesh(IEnumerable<SkinnedMeshRenderer> parts)
		{
			BuildMesh(parts, FetchTargetSmr());
		}

		public void BuildMesh(IEnumerable<SkinnedMeshRenderer> parts, SkinnedMeshRenderer targetSmr)
		{
			// Clearing empties the Mesh the target already holds, and CombineMeshes then refills
			// that same object in place.
			targetSmr.sharedMesh.Clear(false);
			List<CombineInstance> combines = new List<CombineInstance>();

			List<Material> materials = new List<Material>();
			List<Transform> totalBones = new List<Transform>();

            foreach (var part in parts)
            {
                // Renderer.materials returns the renderer's own material instances rather than the
                // shared assets.
                materials.AddRange(part.materials);
                Mesh mesh = part.sharedMesh;
                for (int j = 0; j < mesh.subMeshCount; j++)
                {
                    CombineInstance combineInstance = new CombineInstance();
                    combineInstance.mesh = mesh;
                    combineInstance.subMeshIndex = j;
                    combines.Add(combineInstance);
					List<string> boneNames = GetBoneNames(part.bones);
					totalBones.AddRange(FindBones(boneNames));
				}
            }

            // With mergeSubMeshes false each CombineInstance becomes its own submesh, so materials
            // appended in part order pair with submeshes in that order; useMatrices false copies
            // vertices without applying part transforms.
            targetSmr.sharedMesh.CombineMeshes(combines.ToArray(), false, false);
            
			// The bones assigned are transforms under the root found by name, not the parts' own
			// bones.
			targetSmr.bones = totalBones.ToArray();

            targetSmr.materials = materials.ToArray();
        }

		#region inner method
		/// <summary>
		/// Matches each name case-insensitively against every transform under the root, inactive
		/// ones included; the first match wins, and misses are logged and dropped, so the result
		/// can be shorter than the input.
		/// </summary>
		private Transform[] FindBones(IEnumerable<string> boneNames)
		{
			List<Transform> bones = new List<Transform>(30);
			List<Transform> rootBonesList = new List<Transform>(mModel.GetComponentsInChildren<Transform>(true));

			foreach (string boneName in boneNames)
			{
				Transform t = rootBonesList.Find(
					(Transform trans)=>{ if (string.Compare(boneName, trans.name, true) == 0 )
						{return true;}return false;});
				if (null != t)
				{
					bones.Add(t);
				}
				else
				{
					Debug.LogError("cant find bone:" + boneName);
				}
			}

            return bones.ToArray();
		}

		/// <summary>
		/// Loads the prefab at ModelFilePath from Resources, finds ModelName beneath it, clones
		/// that object and returns the clone's renderer, or null if it has none.
		/// </summary>
		private SkinnedMeshRenderer GetElement(PartInfo info)
		{
			if (info == null)
			{
				Debug.LogWarning("part info is null");
				return null;
			}

			GameObject resGo = Resources.Load<GameObject>(info.ModelFilePath);
			if (null == resGo)
			{
				Debug.LogWarning("load part error:" + info.ModelFilePath);
				return null;
			}

			Transform partTransform = resGo.transform.Find(info.ModelName);

			if (null == partTransform)
			{
				Debug.LogWarning("part:" + info.ModelFilePath + " has no model:" + info.ModelName);
				return null;
			}

			GameObject goClone = Object.Instantiate(partTransform.gameObject);
			SkinnedMeshRenderer cloneSmr = goClone.GetComponent<SkinnedMeshRenderer>();
			// Destroy is deferred to the end of the frame, so the caller can still read the
			// returned renderer during this frame.
			Object.Destroy(goClone);

			return cloneSmr;

		}

		/// <summary>
		/// 确保对象的SKM一定存在
		/// </summary>
		/// <returns></returns>
		private SkinnedMeshRenderer FetchTargetSmr()
		{
			SkinnedMeshRenderer targetSmr = mModel.GetComponent<SkinnedMeshRenderer>();
			if (null == targetSmr)
			{
				targetSmr = mModel.gameObject.AddComponent<SkinnedMeshRenderer>();
			}
			// A renderer without a mesh gets an empty one, so later builds always have a mesh to
			// clear and fill.
			if ( targetSmr.sharedMesh == null )
			{
				targetSmr.sharedMesh = new Mesh();
				targetSmr.sharedMesh.name = "Appear";
			}
			return targetSmr;
		}

		#endregion

		/// <summary>
		/// Must be called before Build, BuildMesh or CloneSmr.
		/// </summary>
		public void SetRoot(GameObject model)
		{
			mModel = model;
		}
		/// <summary>
		/// Ensures the root has a renderer, merges the parsed parts into it and returns it.
		/// </summary>
		public SkinnedMeshRenderer Build(IEnumerable<string> partInfos)
		{
			SkinnedMeshRenderer smr = FetchTargetSmr();
			BuildMesh(partInfos,smr);
			return smr;
		}

		/// <summary>
		/// Shares the source's mesh and materials instead of combining, then remaps its bones by
		/// name onto the root hierarchy.
		/// </summary>
		public SkinnedMeshRenderer CloneSmr(SkinnedMeshRenderer smr)
		{
			SkinnedMeshRenderer targetSmr = FetchTargetSmr();
			// The previous mesh is replaced rather than cleared, and both renderers now reference
			// the same Mesh.
			targetSmr.sharedMesh = smr.sharedMesh;
			targetSmr.sharedMaterials = smr.sharedMaterials;
			List<string> boneNames = GetBoneNames(smr.bones);
			targetSmr.bones = FindBones(boneNames);
			return targetSmr; 

		}
		/// <summary>
		/// Returns null when the string fails to parse or the part fails to load; the string
		/// overload of BuildMesh then logs and skips it.
		/// </summary>
		SkinnedMeshRenderer GetMesh(string partInfo)
		{
			PartInfo pInfo = PartInfo.Covert(partInfo);
			if (pInfo == null)
			{
				return null;
			}

			SkinnedMeshRenderer partSMesh = GetElement(pInfo);
			return partSMesh;
		}

		/// <summary>
		/// Names keep the bones' original order, which FindBones preserves for the names it finds.
		/// </summary>
		private static List<string> GetBoneNames(IEnumerable<Transform> bones)
		{
			List<Transform> boneList = new List<Transform>(bones);
			return boneList.ConvertAll<string>(
				(Transform trans) => { return trans.name; }
			);
		}


		#endregion
		private class PartInfo
		{
			/// <summary>
			/// Splits on ':' and falls back to '-' when there is no colon; only the first two
			/// pieces are used, e.g. "Role/Body:Arm" gives path Role/Body and name Arm, while
			/// "a:b:c" drops c.
			/// </summary>
			public static PartInfo Covert(String partStr)
			{
				if (string.IsNullOrEmpty(partStr))
				{
					Debug.LogError("part info string is null");
					return null;
				}
				string[] strs = partStr.Split(new char[] {':'});
				if (strs.Length < 2)
				{
					strs = partStr.Split(new char[] {'-'});
				}
				// With neither separator the split yields one piece, and the string is rejected.
				if (strs.Length < 2)
				{
					Debug.LogError("error part info string:" + partStr);
					return null;
				}
				return new PartInfo(strs[0], strs[1]);
			}

			public PartInfo(String modelFilePath, String modelName)
			{
				mModelFilePath = modelFilePath;
				mModelName = modelName;
			}

			private String mModelFilePath;

			private String mModelName;

			public String ModelFilePath
			{
				get { return mModelFilePath; }
			}

			public String ModelName
			{
				get { return mModelName; }
			}
		}

	}



}
