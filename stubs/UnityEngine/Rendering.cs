// Stand-in for Unity's rendering (cameras, renderers, meshes, materials, shaders, textures,
// particles, terrain, probes, sprites): plain objects that keep what is set on them. Nothing is
// drawn; Render, Blit and RenderProbe do nothing. Materials keep their properties by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        Forward = 1,
        DeferredShading = 3
    }

    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        Default = 7
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();

        public delegate void CameraCallback(Camera cam);

        public static CameraCallback onPreCull;
        public static CameraCallback onPostRender;

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float aspect = 16f / 9f;
        public int cullingMask = -1;
        public Color backgroundColor;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public Camera()
        {
            cameras.Add(this);
        }

        /// <summary>The first enabled camera tagged MainCamera, as Unity finds it.</summary>
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c == null);
                return cameras.Find(c => c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera");
            }
        }

        public int pixelWidth
        {
            get { return (int)(Screen.width * rect.width); }
        }

        public int pixelHeight
        {
            get { return (int)(Screen.height * rect.height); }
        }

        /// <summary>
        /// Copies the camera settings and the transform's position and rotation, but not the layer,
        /// which Unity's CopyFrom also matches to the other camera.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            aspect = other.aspect;
            cullingMask = other.cullingMask;
            backgroundColor = other.backgroundColor;
            clearFlags = other.clearFlags;
            depthTextureMode = other.depthTextureMode;
            renderingPath = other.renderingPath;
            targetTexture = other.targetTexture;
            rect = other.rect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        public void Render()
        {
        }

        /// <summary>
        /// Always returns Vector3.zero whatever the input. Unity projects the world point into
        /// screen pixels.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return Vector3.zero;
        }

        /// <summary>
        /// Returns the camera's own position for any screen point. Unity unprojects the point at
        /// the given depth.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position;
        }

        /// <summary>
        /// Every screen point gives the same ray, from the camera along its forward axis. In Unity
        /// the ray passes through the given pixel.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position, transform.forward);
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>
        /// Always returns a new Shader, even for a name that no shader has. Unity returns null for
        /// an unknown name.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id))
            {
                id = ids.Count + 1;
                ids.Add(name, id);
            }
            return id;
        }

        /// <summary>
        /// Empty body: global shader values are dropped, here and in SetGlobalTexture. Unity sets
        /// them for every shader.
        /// </summary>
        public static void SetGlobalFloat(string name, float value)
        {
        }

        public static void SetGlobalTexture(string name, Texture value)
        {
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();

        public Shader shader;

        // A blank material, as Resources hands out for a path with no file.
        Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            CopyPropertiesFromMaterial(source);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        T Get<T>(string name)
        {
            object v;
            return props.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        static string NameOf(int id)
        {
            return "#" + id;
        }

        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetColor(string name, Color value) { props[name] = value; }
        /// <summary>
        /// Stores the value under "#" plus the id, so a color set by id is not seen by GetColor
        /// with the property's name. In Unity a name and its PropertyToID id address the same
        /// property.
        /// </summary>
        public void SetColor(int nameID, Color value) { props[NameOf(nameID)] = value; }
        public Color GetColor(string name) { return Get<Color>(name); }
        public void SetInt(string name, int value) { props[name] = (float)value; }
        public void SetVector(string name, Vector4 value) { props[name] = value; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var p in mat.props)
            {
                props[p.Key] = p.Value;
            }
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            }
            return block;
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
            {
                Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
            }
        }

        /// <summary>
        /// Empty body: the pixels stay as they were. Unity copies them from the active render
        /// target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        /// <summary>
        /// Always allocates a new texture. Unity hands back a pooled texture when a released
        /// temporary matches.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }

        public void Release()
        {
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
        }

        /// <summary>
        /// Empty body: nothing is drawn or queued.
        /// </summary>
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
        {
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
    }

    /// <summary>
    /// A mesh keeps the arrays set on it; nothing is computed from them. Its blend shapes are
    /// names only, as its asset file gives them (Resources' "blendShapeNames").
    /// </summary>
    public class Mesh : Object
    {
        /// <summary>
        /// Public fields hand out the stored arrays themselves, so editing a returned array changes
        /// the mesh. Unity's vertices, normals, uv, colors and triangles getters return copies.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
        public int subMeshCount = 1;

        [SerializeField]
        string[] blendShapeNames = new string[0];

        public int blendShapeCount
        {
            get { return blendShapeNames.Length; }
        }

        public int GetBlendShapeIndex(string blendShapeName)
        {
            return Array.IndexOf(blendShapeNames, blendShapeName);
        }

        public void Clear(bool keepVertexLayout = true)
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            colors = new Color[0];
            triangles = new int[0];
            blendShapeNames = new string[0];
        }

        /// <summary>
        /// Ignores submesh and replaces the whole triangle list. Unity sets only that submesh's
        /// indices.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh)
        {
            this.triangles = triangles;
        }

        /// <summary>
        /// Only sets subMeshCount, and no vertices or triangles are merged. Unity builds the
        /// combined mesh.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }

        public void MarkDynamic()
        {
        }

        /// <summary>
        /// Empty body: bounds keeps whatever was assigned. Unity computes it from the vertices.
        /// </summary>
        public void RecalculateBounds()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            // Returns the shared mesh itself. Unity makes a copy for this filter on first access,
            // so edits do not reach other users of the shared mesh.
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public sealed partial class GameObject
    {
        // A primitive gets a blank mesh, a renderer and the collider Unity gives it.
        static partial void AddPrimitiveParts(GameObject go, PrimitiveType type)
        {
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere:
                    go.AddComponent<SphereCollider>();
                    break;
                case PrimitiveType.Capsule:
                case PrimitiveType.Cylinder:
                    go.AddComponent<CapsuleCollider>();
                    break;
                case PrimitiveType.Cube:
                    go.AddComponent<BoxCollider>();
                    break;
                default:
                    go.AddComponent<MeshCollider>();
                    break;
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material[] sharedMaterials = new Material[0];

        public virtual Bounds bounds
        {
            // Always a zero-size box at the transform's position. Unity's bounds enclose the
            // rendered mesh in world space.
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        // With none set, a blank one is made for this renderer, as Unity hands out an instance.
        public Material material
        {
            get
            {
                if (sharedMaterial == null)
                {
                    sharedMaterial = new Material((Shader)null) { name = "Default-Material (Instance)" };
                }
                // A material that is already set is returned itself, so edits reach every renderer
                // that shares it. Unity instead instantiates a copy for this renderer on first
                // access.
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            // Returns the shared array itself. Unity returns per-renderer copies of the materials.
            get { return sharedMaterials; }
            set { sharedMaterials = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public bool updateWhenOffscreen;

        readonly Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();

        /// <summary>Stand-in: keeps the weights set on it.</summary>
        public float GetBlendShapeWeight(int index)
        {
            float weight;
            return blendShapeWeights.TryGetValue(index, out weight) ? weight : 0f;
        }

        public void SetBlendShapeWeight(int index, float value)
        {
            blendShapeWeights[index] = value;
        }
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            // An index past the end grows the array. Unity rejects an index at or beyond
            // positionCount.
            if (index >= positions.Length)
            {
                Array.Resize(ref positions, index + 1);
            }
            positions[index] = position;
        }
    }

    public enum TextAnchor
    {
        MiddleCenter = 4
    }

    public enum TextAlignment
    {
        Center = 1
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
        public float characterSize = 1f;
        public TextAnchor anchor;
        public TextAlignment alignment;
    }

    public class ParticleSystem : Component
    {
        float duration = 5f;
        float simulationSpeed = 1f;
        MinMaxCurve rateOverTime = 10f;

        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve { constant = constant };
            }
        }

        /// <summary>Like Unity's, a module is a handle: setting through a copy changes the system.</summary>
        public struct MainModule
        {
            internal ParticleSystem system;

            public float duration
            {
                // Read-only and fixed at 5 here. Unity lets duration be set while the system is
                // stopped.
                get { return system.duration; }
            }

            public float simulationSpeed
            {
                get { return system.simulationSpeed; }
                set { system.simulationSpeed = value; }
            }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public MinMaxCurve rateOverTime
            {
                get { return system.rateOverTime; }
                set { system.rateOverTime = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule { system = this }; }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule { system = this }; }
        }

        /// <summary>
        /// Empty body: no particles are emitted.
        /// </summary>
        public void Play()
        {
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class Terrain : Behaviour
    {
        public bool castShadows = true;
        public bool drawTreesAndFoliage = true;
    }

    public class ReflectionProbe : Behaviour
    {
        public Vector3 size = Vector3.one * 10f;

        public int RenderProbe()
        {
            return 0;
        }
    }

    public class Projector : Behaviour
    {
        public Material material;
        public float orthographicSize { get; set; } = 10f;
    }

    public class Sprite : Object
    {
        public Rect rect;
    }

    public class Gradient
    {
        public Color Evaluate(float time)
        {
            // Always white, with time ignored. Unity interpolates the gradient's color and alpha
            // keys.
            return Color.white;
        }
    }
}
