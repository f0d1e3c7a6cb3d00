using UnityEngine;
using System;
using System.Collections.Generic;
using Cyrivan;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class GrassLodMgr : MonoBehaviour, ISerializationCallbackReceiver
{
    private Terrain _ter;

    private const int GrabTexWidth = 512;
    private const int GrabTexHeight = 256;
    private Camera _camera4Grass;
    private Camera _mainCam;
    private RenderTexture _GrabTexture4Grass;

    private bool _savedCastShadow;
    private bool _savedDrawFoliage;

    [SerializeField]
    private Vector3 _ofsCenter;

    [SerializeField]
    private List<MeshRenderer> _lstMrs;
    public List<MeshRenderer> MrsList { get { return _lstMrs; } }
    public float DistanceToCull = 100f;
    public bool EnableGrabTexture = true;
    static readonly int[] _densFofSettings = new int[] { 15, 15, 15, 15, 13, 15, 10 };
    static readonly int[] _densMaxSettings = new int[] { 2, 2, 2, 2, 2, 3, 3 };

    private int _oldQualityLv = -1;
    void Start()
    {
        Camera.onPreCull += PreCull;
        Camera.onPostRender += PostRender;
    }

    public void AddGrassChunk(MeshRenderer mr)
    {
        if (_lstMrs == null)
        {
            _lstMrs = new List<MeshRenderer>(8);
            _lstMrs.Add(mr);
        }
        else if (!_lstMrs.Contains(mr))
        {
            _lstMrs.Add(mr);
        }
    }

    public void OnBeforeSerialize()
    {
        _lstMrs = null;
        foreach (Transform t in transform)
        {
            if (t.name.Contains("Grass"))
            {
                AddGrassChunk(t.GetComponent<MeshRenderer>());
            }
        }

        if (_lstMrs != null && _lstMrs.Count > 0)
        {
            _ofsCenter = _lstMrs[0].bounds.center - _lstMrs[0].transform.position;
        }
    }

    public void OnAfterDeserialize()
    {
        if (_lstMrs != null && _lstMrs.Count > 0)
        {
            for (int i = _lstMrs.Count - 1; i >= 0; --i)
            {
                if (_lstMrs[i] == null)
                {
                    _lstMrs.RemoveAt(i);
                }
            }
        }
    }

    private void Init()
    {
        _ter = GetComponent<Terrain>();
        _GrabTexture4Grass = new RenderTexture(GrabTexWidth, GrabTexHeight, 16);
        Shader.SetGlobalTexture("_GrabTexture4Grass", _GrabTexture4Grass);
        GameObject camGo = new GameObject("Camera4grass");
        camGo.transform.parent = transform;
        _camera4Grass = camGo.AddComponent<Camera>();
        _camera4Grass.CopyFrom(_mainCam);
        _camera4Grass.targetTexture = _GrabTexture4Grass;
    }

    void OnEnable()
    {
        StartCoroutine(UpdateGrassMrs());
    }

    void PreCull(Camera cam)
    {
        if (_mainCam == null)
        {
            _mainCam = Camera.main;
            if (_mainCam != null)
            {
                Init();
            }
            return;
        }

        if (cam != _camera4Grass || !EnableGrabTexture)
        {
            return;
        }
        _camera4Grass.aspect = (float)Screen.width / (float)Screen.height;
        _camera4Grass.cullingMask = 1 << gameObject.layer;
        _camera4Grass.transform.position = _mainCam.transform.position;
        _camera4Grass.transform.rotation = _mainCam.transform.rotation;

        _savedCastShadow = _ter.castShadows;
        _savedDrawFoliage = _ter.drawTreesAndFoliage;
        _ter.castShadows = false;
        _ter.drawTreesAndFoliage = false;
    }

    void PostRender(Camera cam)
    {
        if (cam != _camera4Grass || !EnableGrabTexture)
        {
            return;
        }
        _ter.drawTreesAndFoliage = _savedDrawFoliage;
        _ter.castShadows = _savedCastShadow;
    }

    void OnDestroy()
    {
        if (_GrabTexture4Grass != null)
        {
            _GrabTexture4Grass.Release();
            _GrabTexture4Grass = null;
        }
        Camera.onPreCull -= PreCull;
        Camera.onPostRender -= PostRender;
    }

    System.Collections.IEnumerator UpdateGrassMrs()
    {
        while (true)
        {
            if (_lstMrs != null && _lstMrs.Count > 0 && _mainCam != null)
            {
                int qualityLv = (int)Cyrivan.Singleton<Cyrivan.OptionNs.OptionsMgr>.Instance.GrassQuality;
                int qualityIdx = Mathf.Clamp(qualityLv, 0, _densFofSettings.Length - 1);
                {
                    if (Cyrivan.ModuleNs.Module<TimeManager>.Self.SeasonPhase == Cyrivan.Season.Winter)
                    {
                        qualityIdx = 0;
                    }
                }

                float dist = qualityIdx * 0.2f * DistanceToCull;
                dist = (dist <= 64f) ? 0f : ((dist < 128f) ? 128f : dist);
                if (_oldQualityLv != qualityIdx)
                {
                    _oldQualityLv = qualityIdx;
                    int cnt = _lstMrs.Count;
                    for (int i = 0; i < cnt; ++i)
                    {
                        MeshRenderer mr = _lstMrs[i];
                        if (mr != null)
                        {
                            mr.sharedMaterial.SetFloat("_EdgeLength", _densFofSettings[qualityIdx % _densFofSettings.Length]);
                            mr.sharedMaterial.SetFloat("_MaxTessellation", _densMaxSettings[qualityIdx % _densMaxSettings.Length]);
                        }
                    }
                }

                Vector3 mainCamPos = _mainCam.transform.position;
                int chunkCnt = _lstMrs.Count;
                for (int i = 0; i < chunkCnt; ++i)
                {
                    MeshRenderer mr = _lstMrs[i];
                    if (mr == null)
                    {
                        continue;
                    }
                    Vector3 grassChunkCenter = mr.transform.position + _ofsCenter;
                    Vector3 ofsPos = grassChunkCenter - mainCamPos;
                    bool bNotNeedToView = ofsPos.x > dist || ofsPos.x < -dist || ofsPos.z > dist || ofsPos.z < -dist;
                    if (mr.enabled)
                    {
                        if (bNotNeedToView)
                        {
                            mr.enabled = false;
                        }
                    }
                    else
                    {
                        if (!bNotNeedToView)
                        {
                            mr.enabled = true;
                        }
                    }
                }
            }
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }
}
