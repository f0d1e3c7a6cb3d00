/*
 * Builds a flat ribbon mesh that follows a Bezier path. OnEnable creates a hidden helper transform
 * and a "Model" object with a dynamic mesh, so path must be assigned before the component is
 * enabled. Generate samples the path every maxSegementLength, starting at range.x, and places two
 * vertices width/2 either side of each sample in the model's local space. Rebuild runs only when
 * the segment count changes; it resizes the vertex, UV and triangle arrays and keeps the existing
 * UV and index entries. Vertex positions are rewritten on every call.
 */
using WhiteCat.Paths;
using UnityEngine;

namespace Cyrivan.ModelGenerator
{
	public class PathGenerator : BaseGenerator
	{
		public BezierPath path = null;

        public float width;

		public float maxSegementLength;

        public float yOffset;

        public Vector2 range;

        public Material pathMaterial;

        /// <summary>
        /// These arrays start empty so that Rebuild's first growth seeds the first UV pair and the
        /// first quad.
        /// </summary>
        private Vector3[] points = new Vector3[0];

        private Vector2[] uvs = new Vector2[0];

        private int[] triangles = new int[0];

        /// <summary>
        /// Starts at -1 so the first Generate always rebuilds.
        /// </summary>
        private int preSegement = -1;

        /// <summary>
        /// The helper is aimed along the path tangent, so its right vector gives the direction
        /// across the ribbon.
        /// </summary>
        private Transform helper = null;

        private GameObject model;

        private Transform modelTrans;

        private MeshFilter meshFilter;

        private void OnEnable()
        {
            helper = new GameObject("helper").transform;
            helper.hideFlags = HideFlags.HideInHierarchy;

            model = new GameObject("Model");
            modelTrans = model.transform;
            // The model sits at the path's transform, and sampled world points are converted into
            // its local space.
            modelTrans.position = path.transform.position;
            modelTrans.rotation = path.transform.rotation;

            meshFilter = model.AddComponent<MeshFilter>();
            meshFilter.mesh = new Mesh();
            meshFilter.mesh.MarkDynamic();
            meshFilter.mesh.Clear();

            MeshRenderer meshRenderer = model.AddComponent<MeshRenderer>();
            meshRenderer.material = pathMaterial;
        }

        private void OnDisable()
        {
            if (helper != null)
                Destroy(helper.gameObject);

            Destroy(model);
        }

        /// <summary>
        /// 重建路面
        /// </summary>
        private void Rebuild(int _segementCount)
        {
            if (_segementCount < 1)
                _segementCount = 1;

            // Each cross-section has two vertices and there are segments + 1 sections; 3 segments
            // give 8 vertices.
            int vertexCount = (_segementCount + 1) * 2;
            points = new Vector3[vertexCount];

            // Growing keeps the old UVs and seeds (0,0) and (1,0) if there were none. Each later
            // vertex takes the UV two entries back plus 1 in v, so vertex 4 gets (0,2).
            if (uvs.Length < vertexCount)
            {
                Vector2[] tempUVs = uvs;
                uvs = new Vector2[vertexCount];
                for (int i = 0; i < tempUVs.Length; i++)
                    uvs[i] = tempUVs[i];
                if (tempUVs.Length == 0)
                {
                    uvs[0] = new Vector2(0f, 0f);
                    uvs[1] = new Vector2(1f, 0f);
                }
                for (int i = Mathf.Max(tempUVs.Length, 2); i < uvs.Length; i++)
                    uvs[i] = uvs[i - 2] + new Vector2(0f, 1f);
            }
            else if (uvs.Length > vertexCount)
            {
                Vector2[] tempUVs = uvs;
                uvs = new Vector2[vertexCount];
                for (int i = 0; i < uvs.Length; i++)
                    uvs[i] = tempUVs[i];
            }

            // Each segment is one quad made of two triangles, so it needs 6 indices.
            int triangleCount = _segementCount * 6;
            if (triangles.Length < triangleCount)
            {
                int[] tempTriangles = triangles;
                triangles = new int[triangleCount];
                for (int i = 0; i < tempTriangles.Length; i++)
                    triangles[i] = tempTriangles[i];
                if (tempTriangles.Length == 0)
                {
                    // The first quad joins vertices 0,2,3 and 0,3,1.
                    triangles[0] = 0;
                    triangles[1] = 2;
                    triangles[2] = 3;
                    triangles[3] = 0;
                    triangles[4] = 3;
                    triangles[5] = 1;
                }
                // Each later quad repeats the previous six indices shifted by 2, so indices 6 to
                // 11 are 2,4,5,2,5,3.
                for (int i = Mathf.Max(tempTriangles.Length, 6); i < triangleCount; i++)
                    triangles[i] = triangles[i - 6] + 2;
            }
            else if (triangles.Length > triangleCount)
            {
                int[] tempTriangles = triangles;
                triangles = new int[triangleCount];
                for (int i = 0; i < triangleCount; i++)
                    triangles[i] = tempTriangles[i];
            }
        }

		private int GetSegement( float _pathLength, float _segementLength )
		{
			// Adding 0.99 rounds up unless the fraction is under 0.01. Length 10 with step 3 gives
			// 3.33 + 0.99, which truncates to 4; length 9 gives 3.99, which truncates to 3.
			return (int)((_pathLength / _segementLength) + 0.99f);
		}

		public override GameObject Generate()
		{
            // The sampled length is the size of the range, capped at the path's total length.
            float pathLength = Mathf.Min(Mathf.Abs(range.y - range.x), path.length);
            int segement = GetSegement(pathLength, maxSegementLength);

			bool segementChanged = false;
			// The mesh is cleared before the new, differently sized vertex array is assigned, so
			// the old triangles never index vertices that are gone.
			if (segement != preSegement)
			{
				Rebuild(segement);
				meshFilter.mesh.Clear();
				preSegement = segement;
				segementChanged = true;
			}

            float _dis = range.x;
            int vertexIndex = 0;
			do 
			{
				Location _localtion = path.GetLocationByLength(_dis, -1, Space.World);

				Vector3 _point = path.GetPoint(_localtion, Space.World);
				Vector3 _normal = path.GetTangent(_localtion, Space.World);
                // A zero tangent falls back to world forward so that helper.forward still has a
                // valid direction.
                if (_normal == Vector3.zero)
                    _normal = Vector3.forward;

                _point.y += yOffset;

				helper.position = _point;
				helper.forward = _normal;

				// The left and right edges are the sample point minus and plus right × width/2,
				// taken from world into model space.
				points[vertexIndex] = modelTrans.InverseTransformPoint(-helper.right * width * 0.5f + _point);
				points[vertexIndex + 1] = modelTrans.InverseTransformPoint(helper.right * width * 0.5f + _point);
				vertexIndex += 2;

				_dis += maxSegementLength;

			} while (vertexIndex < points.Length);

			meshFilter.mesh.vertices = points;
            meshFilter.mesh.RecalculateBounds();
			// Triangles and UVs change only with the segment count, so they are uploaded only
			// after a rebuild.
			if (segementChanged)
			{
				meshFilter.mesh.triangles = triangles;
				meshFilter.mesh.uv = uvs;
			}

			return model;
		}
	}
}
