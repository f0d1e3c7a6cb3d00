using UnityEngine;
using System;
using System.Linq;
#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class GrassPainter : MonoBehaviour
{
    #region Constants and Field

    public enum GrassModeType
    {
        GrassCCC = 0,
        Dx11GrassCCC
    };

    public const int ChunkSize = 128;

    private const int HeightTexScale = 2;
    private const int DensityTexScale = 2;

    private const int HeightTexSize = ChunkSize * HeightTexScale;
    private const int DensityTexSize = ChunkSize * DensityTexScale;
    private const int DensityTexCnt = 2;


    [SerializeField]
    public Texture2D[] _brushIcons;

    private static readonly Vector2 HeightTexUVScale = new Vector2((HeightTexSize - 2f) / HeightTexSize, (HeightTexSize - 2f) / HeightTexSize);
    private static readonly Vector2 DensityTexUVScale = new Vector2((DensityTexSize - 2f) / DensityTexSize, (DensityTexSize - 2f) / DensityTexSize);
    private static String ChunkNamePrefix = "Grass1_";

    [SerializeField, HideInInspector]
    private Terrain _ter;

    [SerializeField, HideInInspector]
    private Material _brushMat;

    [SerializeField, HideInInspector]
    private Material _brushPaintingHColorMat;
    [SerializeField, HideInInspector]
    private Material _brushPaintingDensityMat;

    [SerializeField, HideInInspector]
    public int _brushId;


    [SerializeField, HideInInspector]
    public float _brushSize;

    [SerializeField, HideInInspector]
    public float _brushOpacity;

    [SerializeField, HideInInspector]
    public float _brushTargetStrength;

    [SerializeField]
    public RenderingPath _renderTexPath = RenderingPath.DeferredShading;

    [SerializeField]
    public Material _grassMat;

    [SerializeField, HideInInspector]
    public float _grassDensity = 1;

    [SerializeField, HideInInspector]
    public int _grassId;

    [SerializeField, HideInInspector]
    public float _grassVisibleRadius = 100f;

    [SerializeField, HideInInspector]
    public Vector3 _projectorPosOffset = new Vector3(-0.8f, 0, 0);

    [SerializeField, HideInInspector]
    private bool _savedCastShadow;

    private GrassModeType _grassMode;

    [SerializeField, HideInInspector]
    private GrassModeType _savedGrassMode = GrassModeType.Dx11GrassCCC;

    private bool _castShadow;
    private string _grassChunkPath;

    #endregion

    #region Private Methods

    private static bool IsAChunk(Transform t)
    {
        return t.name.StartsWith(ChunkNamePrefix);
    }

    #endregion

    public void HeightenGrass(Transform tar, float coef)
    {
        MeshFilter tarMf = tar.GetComponent<MeshFilter>();
        Mesh sharedMesh = tarMf.sharedMesh;
        if (sharedMesh == null)
        {
            Debug.LogError("HeightenGrass needs Mesh components!!!");
            return;
        }

        Bounds b = sharedMesh.bounds;
        Vector3 c = b.center;
        Vector3 ext = b.extents;
        Vector3 localPos1 = c + new Vector3(-ext.x, 0, -ext.z);
        Vector3 localPos2 = c + new Vector3(ext.x, 0, -ext.z);
        Vector3 localPos3 = c + new Vector3(ext.x, 0, ext.z);
        Vector3 localPos4 = c + new Vector3(-ext.x, 0, ext.z);
        Vector3 worldPos1 = tar.TransformPoint(localPos1);
        Vector3 worldPos2 = tar.TransformPoint(localPos2);
        Vector3 worldPos3 = tar.TransformPoint(localPos3);
        Vector3 worldPos4 = tar.TransformPoint(localPos4);

        // 目标在世界空间的包围盒
        float miX = Mathf.Min(worldPos1.x, worldPos2.x, worldPos3.x, worldPos4.x);
        float miZ = Mathf.Min(worldPos1.z, worldPos2.z, worldPos3.z, worldPos4.z);

        float maX = Mathf.Max(worldPos1.x, worldPos2.x, worldPos3.x, worldPos4.x);
        float maZ = Mathf.Max(worldPos1.z, worldPos2.z, worldPos3.z, worldPos4.z);

        Rect svar = new Rect(localPos1.x, localPos1.z, ext.x * 2, ext.z * 2);

        // 一个grasschunk的交集区域
        foreach (Transform grasschunk in transform)
        {
            if (IsAChunk(grasschunk) == false)
            {
                continue;
            }

            Vector3 v = grasschunk.transform.position;
            if (maX <= v.x || maZ <= v.z || miX >= v.x + ChunkSize || miZ >= v.z + ChunkSize)
            {
                continue;
            }


            MeshRenderer mr = grasschunk.GetComponent<MeshRenderer>();
            Material mat = mr.sharedMaterial;
            Texture2D colormap = (Texture2D)(mat.GetTexture("_ColorMap"));

            if (colormap != null)
            {
                int w = colormap.width;
                int h = colormap.height;

                int x = Mathf.FloorToInt((Mathf.Max(miX, v.x) - v.x) * DensityTexScale);    //起始点
                int y = Mathf.FloorToInt((Mathf.Max(miZ, v.z) - v.z) * DensityTexScale);    //起始点
                int e = Mathf.CeilToInt((Mathf.Min(maX, v.x + ChunkSize) - v.x) * DensityTexScale);      //终止点
                int f = Mathf.CeilToInt((Mathf.Min(maZ, v.z + ChunkSize) - v.z) * DensityTexScale);      //终止点
                if (e >= w)
                {
                    e = w - 1;
                }
                if (f >= h)
                {
                    f = h - 1;
                }

                int width = e - x + 1;         //实际绘制的宽度
                int height = f - y + 1;

                Color[] pixels = colormap.GetPixels(x, y, width, height);
                int index = 0;
                for (int j = y; j <= f; j++)
                {
                    for (int i = x; i <= e; i++)
                    {
                        Vector3 worldP = new Vector3((float)(i) / DensityTexScale + v.x, 0, (float)(j) / DensityTexScale + v.z);
                        Vector3 localP = tar.InverseTransformPoint(worldP);

                        if (svar.Contains(new Vector2(localP.x, localP.z)))
                        {
                            pixels[index].a *= coef;
                        }
                        index++;
                    }
                }

                colormap.SetPixels(x, y, width, height, pixels);
                colormap.Apply();
            }
        }
    }

    public void HeightenGrass(Rect rc, float coef)
    {
        float miX = rc.xMin;
        float miZ = rc.yMin;
        float maX = rc.xMax;
        float maZ = rc.yMax;

        foreach (Transform grasschunk in transform)
        {
            if (IsAChunk(grasschunk) == false)
            {
                continue;
            }

            Vector3 v = grasschunk.transform.position;
            if (maX <= v.x || maZ <= v.z || miX >= v.x + ChunkSize || miZ >= v.z + ChunkSize)
            {
                continue;
            }

            MeshRenderer mr = grasschunk.GetComponent<MeshRenderer>();
            Material mat = mr.sharedMaterial;
            Texture2D colormap = (Texture2D)(mat.GetTexture("_ColorMap"));

            if (colormap != null)
            {
                int w = colormap.width;
                int h = colormap.height;

                int x = Mathf.FloorToInt((Mathf.Max(miX, v.x) - v.x) * DensityTexScale);    //起始点
                int y = Mathf.FloorToInt((Mathf.Max(miZ, v.z) - v.z) * DensityTexScale);    //起始点
                int e = Mathf.CeilToInt((Mathf.Min(maX, v.x + ChunkSize) - v.x) * DensityTexScale);      //终止点
                int f = Mathf.CeilToInt((Mathf.Min(maZ, v.z + ChunkSize) - v.z) * DensityTexScale);      //终止点
                if (e >= w)
                {
                    e = w - 1;
                }
                if (f >= h)
                {
                    f = h - 1;
                }

                int width = e - x + 1;         //实际绘制的宽度
                int height = f - y + 1;

                Color[] pixels = colormap.GetPixels(x, y, width, height);
                for (int i = 0; i < pixels.Length; ++i)
                {
                    pixels[i].a *= coef;
                }
                colormap.SetPixels(x, y, width, height, pixels);
                colormap.Apply();
            }
        }
    }

    public void SetGrassDispOnOff(int grassId, bool bDisp)
    {
        String maxheightName = "_MaxHeight" + grassId.ToString("D2");
        float to = bDisp ? _grassMat.GetFloat(maxheightName) : -99f;
        foreach (Transform grasschunk in transform)
        {
            if (IsAChunk(grasschunk) == false)
            {
                continue;
            }
            MeshRenderer mr = grasschunk.GetComponent<MeshRenderer>();
            Material mat = mr.sharedMaterial;
            mat.SetFloat(maxheightName, to);
        }
    }

    public void ChangeGrassTex(int grassId, Texture grassTex)
    {
        String grassTexName = "_GrassTex" + grassId.ToString("D2");
        foreach (Transform grasschunk in transform)
        {
            if (IsAChunk(grasschunk) == false)
            {
                continue;
            }
            MeshRenderer mr = grasschunk.GetComponent<MeshRenderer>();
            Material mat = mr.sharedMaterial;
            mat.SetTexture(grassTexName, grassTex);
        }
    }

    public void RestoreGrassTex(int grassId)
    {
        String grassTexName = "_GrassTex" + grassId.ToString("D2");
        Texture grassTex = _grassMat.GetTexture(grassTexName);
        foreach (Transform grasschunk in transform)
        {
            if (IsAChunk(grasschunk) == false)
            {
                continue;
            }
            MeshRenderer mr = grasschunk.GetComponent<MeshRenderer>();
            Material mat = mr.sharedMaterial;
            mat.SetTexture(grassTexName, grassTex);
        }
    }
}
