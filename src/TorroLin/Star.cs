/*
 * Builds one mesh of star quads at random directions on a sphere of radius (SkySize - 15) * 0.97,
 * each with a random size and bluish tint. While the sun's y direction is below -0.28, FixedUpdate
 * counts down a random timer. When the timer runs out and the chosen star lies within 45 degrees
 * of the main camera's view with blinking on, a pooled CrossStar is placed on that star.
 * ToggleStar sets the material's _ViewClip value and the blink flag, and it reads meshRenderer,
 * which Start creates.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace TorroLin
{
    public class Star : MonoBehaviour
    {
        [HideInInspector]
        public Executor Executor;

        Mesh mesh;

        public int starCount = 987;
        public float starSize = 1f;
    
        MeshFilter meshFilter;
        MeshRenderer meshRenderer;
        private Vector3[] starPositions;

        private Material starMat;
        private float _nextCrossTime = 1;
        [SerializeField, Disable]
        bool blink = true;

        public void ToggleStar(bool active)
        {
            if (starMat == null)
                starMat = meshRenderer.sharedMaterial;

            blink = active;

            starMat.SetFloat("_ViewClip", active ? 0 : 1);
        } 

        void Start()
        {
            float dist = Executor.Settings.SkySize - 15;
            float size = starSize * 20;
            // The inspector value is replaced by the settings count, which sizes every array
            // below.
            starCount = Executor.Settings.starCount;
            starPositions = new Vector3[starCount];

            Vector3[] vertices = new Vector3[starCount * 4];
            int[] triangles = new int[starCount * 6];
            Vector3[] normals = new Vector3[starCount * 4];
            Vector2[] texcoords = new Vector2[starCount * 4];
            Color[] colors = new Color[starCount * 4];

            mesh = new Mesh();

            for (int i = 0; i < starCount; i++)
            {
                // Two random unit vectors give a direction and a helper, and the cross products
                // build right and down axes perpendicular to dir.
                Vector3 dir = Random.insideUnitSphere.normalized;
                Vector3 tmp = Random.insideUnitSphere.normalized;
                Vector3 right = Vector3.Cross(tmp, dir).normalized;
                Vector3 down = Vector3.Cross(dir, right).normalized;

                Vector3 pos = dir * dist * 0.97f;

                // The 10th power keeps most stars near 0.7 times size, with an upper limit of 1.7
                // times size; with starSize 1 the half-width runs from 14 to 34. This local hides
                // the field of the same name.
                float starSize = (Mathf.Pow(Random.value, 10f) + 0.7f)*size;

                starPositions[i] = pos;

                vertices[i*4] = pos + down*starSize + right*starSize;
                vertices[i*4+1] = pos + down*starSize - right*starSize;
                vertices[i*4+2] = pos - down*starSize - right*starSize;
                vertices[i*4+3] = pos - down*starSize + right*starSize;

                // Two triangles, (0,1,2) and (2,3,0), cover the quad.
                triangles[i*6] = i*4;
                triangles[i*6+1] = i*4+1;
                triangles[i*6+2] = i*4+2;
                triangles[i*6+3] = i*4+2;
                triangles[i*6+4] = i*4+3;
                triangles[i*6+5] = i*4;

                // Normals point back toward the center.
                normals[i*4] = -dir;
                normals[i*4+1] = -dir;
                normals[i*4+2] = -dir;
                normals[i*4+3] = -dir;

                texcoords[i*4] = new Vector2(1, 1);
                texcoords[i*4+1] = new Vector2(0, 1);
                texcoords[i*4+2] = new Vector2(0, 0);
                texcoords[i*4+3] = new Vector2(1, 0);

                Color color = new Color(Random.value * 0.2f + 0.5f, Random.value * 0.2f + 0.5f, Random.value * 0.2f + 0.8f, 1) * 0.2f;

                // Gives a rare brightening: a random value of 0.9 gives 0.9^20 ≈ 0.12 and a factor
                // near 1.49, with an upper limit of 5, and alpha is scaled too.
                color *= 1 + Mathf.Pow(Random.value, 20)*4;

                colors[i*4] = color;
                colors[i*4+1] = color;
                colors[i*4+2] = color;
                colors[i*4+3] = color;
            }

            mesh.name = "stars";
            mesh.vertices = vertices;
            mesh.SetTriangles(triangles, 0);
            mesh.normals = normals;
            mesh.uv = texcoords;
            mesh.colors = colors;

            meshFilter = gameObject.AddComponent<MeshFilter>();
            meshRenderer = gameObject.AddComponent<MeshRenderer>();
            meshRenderer.material = Executor.StarSphereMat;

            meshFilter.mesh = mesh;
        }

        private void OnDestroy()
        {
            if (mesh != null)
            {
                // The mesh was created at runtime, so it is destroyed here together with the
                // component.
                Destroy(mesh);
                mesh = null;
            }
        }

        private void FixedUpdate()
        {
            if (Executor.Sun.Direction.y < -0.28f)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the first flash
                // comes after about one second of night.
                _nextCrossTime -= Time.deltaTime;
                if (_nextCrossTime < 0)
                {
                    // Random.value can be 1, which makes the product equal starCount; the modulo
                    // then wraps it to star 0.
                    _nextCrossTime = Random.Range(0, Executor.Settings.starFlashInterval);

                    //pick a random star
                    int sindex = Mathf.FloorToInt(Random.value * starCount)%starCount;

                    // The star position is taken to world space before it is compared with the
                    // camera's forward direction.
                    if (Executor.Sun.Direction.y < -0.28f && Vector3.Angle(transform.TransformPoint(starPositions[sindex]) - Camera.main.transform.position, Camera.main.transform.forward) < 45 && blink)
                        CreateCrossStar(sindex);
                }
            }
        }

        private void CreateCrossStar(int i)
        {
            Vector3 pos = starPositions[i];

            GameObject newCrossStarGO = Executor.Settings.starCrossPool.TakeOut();

            newCrossStarGO.transform.parent = transform;

            CrossStar newStar = newCrossStarGO.GetComponent<CrossStar>();

            // Flash strength is the current star power times the configured intensity; Init runs
            // only after the fields and the transform are set.
            newStar.fade = Executor.Output.StarPower * Executor.Settings.starFlashIntensity;
            newStar.size = starSize * 40;

            newStar.transform.localPosition = pos;
            newStar.transform.LookAt(transform.position);
            newStar.Init();
        }
    }
}
