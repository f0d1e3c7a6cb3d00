/*
 * Static helpers for a Unity game that act on scene objects and on plain data. Most methods take a
 * GameObject or Transform and change it or its hierarchy: they instantiate prefabs from Resources
 * under a parent, reparent objects, set layers and tags, destroy children or components, copy
 * models and swap shaders or materials. Others capture a camera image, pick ground points by
 * raycast, measure point-to-segment distance, format time spans and ordinals, parse
 * comma-separated integers, pull text out from between regex delimiters, shuffle sequences,
 * deep-copy objects by reflection and read a file as UTF-8. The one shared state is the read-only
 * ActorForms table, and no method needs another to be called first.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;
using Cyrivan.ItemDropNs;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Cyrivan
{
    public class GameUtils
    {
        /// <summary>
        /// The order of this table sets both the first-match priority in GetActorForm and the index
        /// returned by GetActorFormIndex.
        /// </summary>
        private static readonly string[] ActorForms = new string[] { "little", "medium", "thin", "fat", "tall", "strong" };

        #region GameObj
        /// <summary>
        /// Renders the camera once into a screen-sized temporary RenderTexture and reads it back
        /// into a new Texture2D. ReadPixels copies from RenderTexture.active, so the temporary
        /// texture must be made active before the read. The previous active texture is restored
        /// afterwards. The camera is left with no target texture, whatever target it had before the
        /// call.
        /// </summary>
        public static Texture2D CaptureScreenShoot(Camera cam)
        {
            cam.targetTexture = new RenderTexture(Screen.width, Screen.height, 32);
            RenderTexture tempTarget = RenderTexture.active;
            RenderTexture.active = cam.targetTexture;
            cam.Render();

            Texture2D shoot = new Texture2D(cam.targetTexture.width, cam.targetTexture.height, TextureFormat.ARGB32, false);
            shoot.ReadPixels(new Rect(0, 0, cam.targetTexture.width, cam.targetTexture.height), 0, 0);
            shoot.Apply();

            // Restoring the active target before the release keeps later rendering from pointing
            // at a texture that is about to be destroyed.
            RenderTexture.active = tempTarget;
            RenderTexture rt = cam.targetTexture;
            cam.targetTexture = null;
            rt.Release();
            UnityEngine.Object.Destroy(rt);
            return shoot;
        }

        public static void MoveToScene(GameObject obj, string scene)
        {
            Scene s = SceneManager.GetSceneByName(scene);
            // The move needs a scene that is both valid and already loaded; any other scene name
            // only logs an error, and the object stays where it was.
            if (s.IsValid() && s.isLoaded)
            {
                SceneManager.MoveGameObjectToScene(obj, s);
            }
            else
            {
                Debug.LogError("Scene [" + scene + "] not exist !");
            }
        }

        #endregion
        /// <summary>
        /// Searches the parent and its active descendants, and the parent itself can match. Names
        /// are compared by their string hash codes, and the first match in hierarchy order is
        /// returned. Null is returned for a null parent, an empty name or no match.
        /// </summary>
        public static Transform FindChild(Transform parent, string name)
        {
            if (parent == null || string.IsNullOrEmpty(name)) return null;
            var hashName = name.GetHashCode();
            var children = parent.GetComponentsInChildren<Transform>();
            if (null == children) return null;
            foreach (var item in children)
            {
                if (item.gameObject.name.GetHashCode() == hashName)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 父物体下 添加一个子物体
        /// </summary>
        /// <param name="childPath"></param>
        public static GameObject AddChild(GameObject parent, string childPath, bool disableWhenLoad = false)
        {
            return AddChildToTransform(parent == null ? null : parent.transform, childPath, disableWhenLoad);
        }

        /// <summary>
        /// 父物体下 添加一个子物体
        /// 有办法处理层次修改以及一些非常规修改的prefab
        /// </summary>
        /// <param name="childPath"></param>
        public static GameObject AddChildToTransform(Transform parent, string childPath, bool disableWhenLoad = false)
        {
            // The loaded asset is the shared prefab, not an instance; the branch below changes its
            // active flag and then sets it back.
            GameObject go = Resources.Load<GameObject>(childPath);
            if (go == null)
            {
                Debug.LogError("预制不存在--\t" + childPath);
                return null;
            }
            GameObject retGo;
            // Turning the prefab off before Instantiate gives an inactive clone, so its scripts'
            // Awake and OnEnable do not run yet. Passing true keeps the clone off. The prefab is
            // then switched back on so later loads see it as it was.
            if (disableWhenLoad && go.activeSelf)
            {
                go.SetActive(false);
                retGo = AddChildToTransform(parent, go, true);
                go.SetActive(true);
            }
            else
            {
                retGo = AddChildToTransform(parent, go);
            }

            return retGo;
        }

        // 这个方式只是简单实例化并且作为子物体不改变任何已有值和状态
        public static GameObject AddChild(GameObject parent, GameObject gb, bool dontActive = false)
        {
            return AddChildToTransform(parent == null ? null : parent.transform, gb, dontActive);
        }

        // 这个方式只是简单实例化并且作为子物体不改变任何已有值和状态
        public static GameObject AddChildToTransform(Transform parent, GameObject gb, bool dontActive = false)
        {
            if (gb == null)
            {
                Debug.LogError("预制不存在！！");
                return null;
            }

            GameObject go = null;
            try
            {
                go = GameObject.Instantiate(gb);
                if (parent != null) {
                // SetParent keeps the world pose here, which is why the local scale, position and
                // rotation are reset on the next lines.
                go.transform.SetParent(parent);
                }

                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.transform.localEulerAngles = Vector3.zero;
                if (!dontActive)
                {
                    go.SetActive(true);
                }
                // Instantiate appends "(Clone)" to the name; copying the source name back removes
                // that suffix.
                go.name = gb.name;
            }
            catch (Exception err)
            {
                // A failure is only logged, so the caller may get back null or a clone that was
                // only partly set up.
                Debug.Log(gb.name + "\t" + err.Message);
            }

            return go;
        }

        //把child添加到parent下，设置child的世界坐标为parent的世界坐标，缩放为1 
        public static GameObject AddToChild(Transform parent, Transform child, bool resetPos = true, bool resetRot = true)
        {
            return AddToChild(parent.gameObject, child.gameObject,  resetPos,  resetRot);
        }

        //把child添加到parent下，设置child的世界坐标为parent的世界坐标，缩放为1
        public static GameObject AddToChild(GameObject parent, GameObject child, bool resetPos = true, bool resetRot = true)
        {
            // The child is reparented before its pose is set, so the world position and rotation
            // copied below are expressed under the new parent. Only the scale is forced, to local
            // one, and it is forced in every case.
            child.transform.SetParent(parent.transform);
            if (resetPos)
            {
                child.transform.position = parent.transform.position;
            }
            if (resetRot)
            {
                child.transform.rotation = parent.transform.rotation;
            }
            child.transform.localScale = Vector3.one;
            return child;
        }

        /// <summary>
        /// 物体激活与否
        /// </summary>
        /// <param name="objs"></param>
        public static void ActiveGameobjs(GameObject[] objs, bool active)
        {
            if (objs == null) return;
            for (int i = 0; i < objs.Length; i++)
            {
                // Elements are not null-checked, so a null entry throws on SetActive.
                objs[i].SetActive(active);
            }
        }

        /// <summary>
        /// 改变物体所在层  include sun child
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="layer"></param>
        /// <param name="child"></param>
        public static void SetLayer(GameObject parent, string layer, bool child = false)
        {
            // The layer name is turned into its index here, and the other overload stores that
            // index on the object.
            int layerMask = LayerMask.NameToLayer(layer);
            SetLayer(parent, layerMask, child);
        }

        public static void SetLayer(GameObject parent, LayerMask layerMask, bool child = false)
        {
            if (parent != null)
            {
                parent.layer = layerMask;
                if (child)
                {
                    // Recursion goes through each direct child, so every descendant gets the layer
                    // when child is true, including inactive ones.
                    for (int i = 0; i < parent.transform.childCount; i++)
                    {
                        SetLayer(parent.transform.GetChild(i).gameObject, layerMask, child);
                    }
                }
            }
        }

        /// <summary>
        /// Picks a random point in a disc of the given radius around center on the XZ plane, at
        /// center's height, and casts a ray straight down from it for rayLength using a fixed layer
        /// mask. Example: radius 5 and a unit-circle sample of (0.2, -0.4) give an offset of (1, 0,
        /// -2). On a hit, pos becomes the hit point and the result is true. On a miss, pos keeps
        /// the unprojected sample and the result is false. Ground above center's height is never
        /// hit.
        /// </summary>
        public static bool GetRandomTerrainPos(out Vector3 pos, Vector3 center, float radius, float rayLength = 10.0f)
        {
            Vector2 v2 = UnityEngine.Random.insideUnitCircle;
            v2 *= radius;
            pos = center + new Vector3(v2.x, 0, v2.y);

            RaycastHit hitInfo;
            if (Physics.Raycast(pos, Vector3.down, out hitInfo, rayLength, 256))
            {
                pos = hitInfo.point;
                return true;
            }

            return false;
        }

        #region  创建销毁物
        /// <summary>
        /// 创建一个新物体并 add component
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="name"></param>
        /// <param name="cmpts"></param>
        /// <returns></returns>
        public static GameObject CreatGameObject(GameObject parent, string name, params Type[] cmpts)
        {
            GameObject go = new GameObject();
            go.transform.parent = parent.transform;
            // An empty name keeps Unity's default name for a new GameObject; a null name throws on
            // Length.
            if (name.Length > 0)
            {
                go.name = name;
            }

            foreach (Type t in cmpts)
            {
                // Components are added in the order the types are passed.
                go.AddComponent(t);
            }

            return go;
        }

        //删除子物体中名字为child的,不能在 代码中使用 
        public static void DestroyChild(Transform parent, string child, bool imme = false)
        {
            // Matches are searched among the parent and its active descendants. Each match has its
            // children cleared, but the matched object itself is kept.
            Transform[] transArr = parent.GetComponentsInChildren<Transform>();
            for (int i = 0; i < transArr.Length; i++)
            {
                if (transArr[i] != null && transArr[i].name == child)
                {
                    ClearChildren(transArr[i], imme);
                }
            }
        }

        /// <summary>
        /// 清空子孙物体 immediate for editor
        /// </summary>
        /// <param name="go"></param>
        public static void ClearChildren(Transform go, bool imme = false)
        {
            if (go == null || go.transform.childCount == 0) return;
            // Passing true also gathers inactive descendants. Entry 0 is the object itself, which
            // is why the loop below stops before index 0 and the object survives.
            Transform[] allChild = go.transform.GetComponentsInChildren<Transform>(true);
            if (allChild == null || allChild.Length <= 0) return;
            // Walking backwards handles deeper entries before their ancestors. The null check
            // skips entries that an earlier DestroyImmediate has already removed along with their
            // parent.
            for (int i = allChild.Length - 1; i > 0; i--)
            {
                if (allChild[i] == null) continue;
                if (imme)
                {
                    GameObject.DestroyImmediate(allChild[i].gameObject);
                }
                else
                {
                    // Destroy is deferred to the end of the frame, so the children still exist and
                    // still count in childCount until then.
                    GameObject.Destroy(allChild[i].gameObject);
                }
            }
        }

        //点到线段(XZ平面)的距离
        public static float DisPoint2SegXZ(Vector2 point, Vector2 SegPoint1, Vector2 SegPoint2, out Vector2 nearPoint)
        {
            // The point is projected onto the segment's line. A negative dot product at either end
            // means the projection falls outside the segment, and the nearer endpoint is used
            // instead. Example: segment (0,0)-(2,0) and point (1,1) give dots 2 and 2, a
            // projection of (1,0) and a distance of 1. Point (-1,1) gives a first dot of -2, so
            // the result is SegPoint1 at distance √2.
            Vector2 seg1P = point - SegPoint1;
            Vector2 seg2P = point - SegPoint2;
            Vector2 segLine = SegPoint2 - SegPoint1; //线段方向

            // The Vector2 values widen to Vector3 with z = 0, so these dots are the 2D dot
            // products.
            float projectValue = Vector3.Dot(segLine, seg1P);
            float projectValue2 = Vector3.Dot(-segLine, seg2P);
            if (projectValue < 0)
            {
                nearPoint = SegPoint1;
                return Vector2.Distance(point, SegPoint1);
            }
            else if (projectValue2 < 0)
            {
                nearPoint = SegPoint2;
                return Vector2.Distance(point, SegPoint2);
            }
            else
            {
                Vector2 nearPFlat = (Vector2)Vector3.Project(seg1P, segLine);
                nearPoint = SegPoint1 + nearPFlat;
                return Vector2.Distance(point, nearPoint);
            }
        }

        public static float DisPoint2SegXZ(Vector2 point, Vector2 SegPoint1, Vector2 SegPoint2)
        {
            Vector2 nearPoint;
            return DisPoint2SegXZ(point, SegPoint1, SegPoint2, out nearPoint);
        }

        /// <summary>
        /// 清空子孙物体
        /// </summary>
        /// <param name="go"></param>
        public static void ClearChildren(GameObject go)
        {
            if (go != null)
            {
                ClearChildren(go.transform, false);
            }
        }

        #endregion
        /// <summary>
        /// 设置所有子物体的tag
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="tag"></param>
        public static void SetAllChidTag(Transform parent, string tag)
        {
            // The parent is included, but inactive descendants are skipped because
            // GetComponentsInChildren is called without includeInactive.
            Transform[] allChild = parent.GetComponentsInChildren<Transform>();
            for (int i = 0; i < allChild.Length; i++)
            {
                allChild[i].gameObject.tag = tag;
            }
        }
        /// <summary>
        /// 从父物体copy子物体 
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void CopyChildren(Transform from, Transform to)
        {
            // The count is read once, and the clones are created without a parent. Because of
            // that, copying a transform into itself stops after the original children and does not
            // copy the new copies.
            int count = from.childCount;
            for (int i = 0; i < count; i++)
            {
                Transform fromChild = from.GetChild(i);
                Transform child = GameObject.Instantiate(fromChild.gameObject).transform;
                // Setting parent keeps the world pose, so the local position, rotation and scale
                // are copied explicitly on the next lines to match the source child.
                child.parent = to;
                child.localPosition = fromChild.localPosition;
                child.localEulerAngles = fromChild.localEulerAngles;
                child.localScale = fromChild.localScale;
            }
        }

        /// <summary>
        /// 设置子物体层
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="layer"></param>
        public static void SetAllChildLayer(Transform parent, int layer, bool changeParent = false)
        {
            // The parent's own layer changes only when changeParent is set. The recursive calls
            // pass false because each child's layer is set in this loop before its subtree is
            // visited.
            if (changeParent)
                parent.gameObject.layer = layer;
            var childCount = parent.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform child = parent.GetChild(i);
                child.gameObject.layer = layer;
                if (child.childCount > 0)
                {
                    SetAllChildLayer(child, layer, false);
                }
            }
        }

        public static void CameraMainCullMask(LayerMask layer, bool visable)
        {
            if (visable)
            {
                // The LayerMask converts to its int value, and that value is used as a bit index.
                // Example: a value of 5 sets or clears bit 32 in the main camera's culling mask.
                Camera.main.cullingMask = (Camera.main.cullingMask | (1 << layer));
            }
            else
            {
                Camera.main.cullingMask = Camera.main.cullingMask & ~((1 << layer));
            }
        }

        #region 时间
        //分钟 转换 时间 ( x月 x天 x小时 x分 )
        public static string MinuteConverTime(int minute)
        {
            // The minutes are normalised into days, hours and minutes, and each nonzero part is
            // followed by a suffix fetched through TextMgr.GetStr. Example: 1500 gives 1 day, 1
            // hour and 0 minutes, so only the day and hour parts appear. Zero or negative input
            // gives an empty string.
            TimeSpan span = new TimeSpan(0, 0, minute, 0);
            string str = string.Empty;
            if (span.Days > 0)
                str += span.Days + TextMgr.GetStr(201372);
            if (span.Hours > 0)
                str += span.Hours + TextMgr.GetStr(201373);
            if (span.Minutes > 0)
                str += span.Minutes + TextMgr.GetStr(201374);

            return str;
        }

        //时间 转换 时间 (分,秒)
        public static string ConverTimeToString(int minute, int second)
        {

            // TimeSpan.ToString prints [d.]hh:mm:ss, and overflowing fields carry over. Example:
            // 90 minutes and 5 seconds print as "01:30:05".
            return new TimeSpan(0, 0, minute, second).ToString();
        }

        public static string ConverTimeToString(int day, int hour, int minute, int second)
        {
            // Negative parts are clamped to zero before the span is built, so the result never has
            // a leading minus sign.
            day = Mathf.Max(day, 0);
            hour = Mathf.Max(hour, 0);
            minute = Mathf.Max(minute, 0);
            second = Mathf.Max(second, 0);
            return new TimeSpan(day, hour, minute, second).ToString();
        }
        #endregion

        #region 序数词 String,int 转换

        #region granted 序数词转换

        /// <summary>
        /// The index is zero-based. Indexes 0–2 map straight to 1st, 2nd and 3rd. Above that, a 1,
        /// 2 or 3 in the last digit gets st, nd or rd unless the tens digit is 1. Example: index 21
        /// gives 22, with last digit 2 and tens digit 2, so "22nd". Index 10 gives 11, whose tens
        /// digit is 1, so "11th".
        /// </summary>
        public static string IndexToOrder( int index)
        {
            string[] subStr = { "st", "nd", "rd" };
            string str = index.ToString();
            if (index < subStr.Length)
                str = (index + 1) + subStr[index];
            else if ((index + 1) % 10 >= 1 && (index + 1) % 10 <= 3 && (index + 1) / 10 % 10 != 1)
                str = (index + 1) + subStr[(index + 1) % 10 - 1];
            else
                str = (index + 1) + "th";

            return str;
        }

        #endregion

        #region V数据转换
        public static List<int> StringToInt(string strs)
        {
            List<int> list = new List<int>(4);
            try
            {
                // Parsing stops at the first bad entry and keeps what was already parsed, so
                // "1,2,x,4" yields [1, 2]. An empty string yields an empty list, because its
                // single empty entry fails to parse. A null input also yields an empty list.
                string[] strArr = strs.Split(',');
                for (int i = 0; i < strArr.Length; i++)
                {
                    list.Add(int.Parse(strArr[i]));
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return list;
        }

        public static object[] ListToObj(List<int> list)
        {
            object[] objs = new object[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                // Each int is boxed, giving an array that fits object[] parameters.
                objs[i] = list[i];
            }
            return objs;
        }
        #endregion
        #endregion

        #region 材质
        /// <summary>
        /// Only materials using the Standard shader are touched. This moves their alpha a step
        /// toward the target, so it is meant to be called each frame.
        /// </summary>
        public static void SetAlpha(GameObject obj, float alphas)
        {
            if (obj == null) return;
            Renderer[] renders = obj.GetComponentsInChildren<Renderer>();
            if (renders != null)
            {
                for (int r = 0; r < renders.Length; r++)
                {
                    // Reading Renderer.materials gives this renderer its own material instances,
                    // so shared materials used by other renderers are not changed.
                    for (int m = 0; m < renders[r].materials.Length; m++)
                    {
                        if (renders[r].materials[m].shader.name == "Standard")
                        {

                            Material mat = renders[r].materials[m];
                            // A material whose _Mode is not 2 is replaced by a copy with _Mode set
                            // to 2. The whole array is assigned back, because changing an element
                            // of the returned array alone does not update the renderer.
                            if (mat.GetFloat("_Mode") != 2f)
                            {
                                Shader shader = Shader.Find("Standard");
                                mat = new Material(renders[r].materials[m]);
                                mat.shader = shader;
                                mat.CopyPropertiesFromMaterial(renders[r].materials[m]);
                                mat.SetFloat("_Mode", 2f);
                                Material[] mats = renders[r].materials;
                                mats[m] = mat;
                                renders[r].materials = mats;
                            }

                            Color color = mat.GetColor("_Color");
                            // Each call moves alpha by Time.deltaTime of the remaining gap.
                            // Example: alpha 1, target 0 and deltaTime 0.02 give 0.98. A target of
                            // exactly 1 snaps straight to 1.
                            color.a = Mathf.Lerp(color.a, alphas, Time.deltaTime);

                            if (alphas == 1)
                            {
                                color.a = 1;
                            }
                            mat.SetColor("_Color", color);
                            renders[r].materials[m] = mat;
                        }
                    }
                }
            }
        }
        #endregion

        #region DeepCopy
        /// <summary>
        /// Strings and value types come back unchanged. Any other non-array type needs a public parameterless
        /// constructor, or CreateInstance throws. A field whose copy fails keeps the new instance's
        /// default; this includes a null field, whose GetType throws.
        /// </summary>
        static public T DeepCopy<T>(T obj)
        {
            if (obj is string || obj.GetType().IsValueType == true)
            {
                return obj;
            }

            Array src = obj as Array;
            if (src != null)
            {
                // Clone is shallow. For one-dimensional arrays each non-null element is then
                // deep-copied in place. Arrays of higher rank keep the cloned references.
                Array arr = (Array)src.Clone();
                if (arr.Rank == 1)
                {
                    for (int i = arr.GetLowerBound(0); i <= arr.GetUpperBound(0); i++)
                    {
                        if (arr.GetValue(i) != null) arr.SetValue(DeepCopy(arr.GetValue(i)), i);
                    }
                }
                return (T)(object)arr;
            }

            object retValue = (T)Activator.CreateInstance(obj.GetType());
            // Static fields are included in the search as well as instance fields, both public and
            // non-public.
            FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            foreach (FieldInfo field in fields)
            {
                try { field.SetValue(retValue, DeepCopy(field.GetValue(obj))); }
                catch { }
            }
            return (T)retValue;
        }
        #endregion

        public static void Destroy(GameObject[] objs, bool parent = false)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                if (parent)
                {
                    // With parent set, each object's parent GameObject is destroyed instead of the
                    // object itself, which takes the object with it.
                    UnityEngine.Object.Destroy(objs[i].transform.parent.gameObject);
                }
                else
                {
                    UnityEngine.Object.Destroy(objs[i]);
                }
            }
        }

        public static float ValueRange(float cur, float preFrom, float preTo, float from, float to)
        {
            float curVal = cur * (from - to) / (preFrom - preTo);
            return curVal;
        }

        public static bool IsMaskContain(LayerMask mask, int layer)
        {
            // True only when the layer's bit is set in the mask. Example: mask 10 (binary 1010)
            // and layer 3 give 8 & 10 = 8, so the result is true.
            int t = mask.value & (1 << layer);
            if (t == (1 << layer))
            {
                return true;
            }
            return false;
        }

        // 以position为圆心，半径为radius的圆形，dir为正前方，angle为角度的扇形内物体
        public static List<Transform> OverlapSphereFan(Vector3 position, Vector3 dir, float angle, float radius, int layerMask = ~0)
        {
            List<Transform> list = new List<Transform>(2);
            // Every collider in the sphere is tested by its transform's position rather than by
            // its bounds. A transform that holds several colliders is added once for each of them.
            Collider[] overlap = Physics.OverlapSphere(position, radius, layerMask);
            if (overlap.Length > 0)
            {
                for (int i = 0; i < overlap.Length; i++)
                {
                    // The angle is full-width and measured in 3D, so height differences count.
                    // Example: angle 90 keeps objects within 45° of dir.
                    float a = Vector3.Angle(dir, overlap[i].transform.position - position);
                    if (a <= angle / 2)
                    {
                        list.Add(overlap[i].transform);
                    }
                }
            }
            return list;
        }
		
		// 复制模型（引擎的限制假设模型没有挂任何引用 故需要将模型挂在没有显示的gameobject下）
        public static GameObject CopyModel(GameObject resources, bool clearMono = true)
        {
            if (resources == null) return null;
            // The clone is placed at the scene root, active, with a reset local pose. Its scripts
            // have therefore run Awake and OnEnable before the deferred Destroy below removes
            // them.
            GameObject obj = AddChild(null, resources);
            if (clearMono)
            {
                var monos = obj.GetComponentsInChildren<MonoBehaviour>();
                foreach (MonoBehaviour m in monos)
                {
                    GameObject.Destroy(m);
                }
            }
            return obj;
        }

        //使用新模型替换旧模型(注意mesh问题)
        public static void ModelReplace(Transform old, Transform fresh)
        {
            SkinnedMeshRenderer smr = old.GetComponent<SkinnedMeshRenderer>();
            SkinnedMeshRenderer fsmr = fresh.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            // The first skinned renderer found under fresh takes the old renderer's materials. It
            // also gets its own copy of the old mesh, so edits to the mesh do not reach the source
            // asset. The old object is destroyed at the end of the frame.
            fsmr.materials = smr.materials;
            fsmr.sharedMaterials = smr.sharedMaterials;
            fsmr.sharedMesh = GameObject.Instantiate(smr.sharedMesh);
            GameObject.Destroy(old.gameObject);
        }
		
		//去除monobehaviour
        public static void ClearMono(GameObject obj, bool child)
        {
            ClearMono(obj, null);
        }
        public static void ClearMono(GameObject obj, List<string> exclude = null)
        {
            var monos = obj.GetComponentsInChildren<MonoBehaviour>();
            foreach (MonoBehaviour m in monos)
            {
                // Component.name is the name of the GameObject that holds the component, so
                // exclude lists object names, not script types.
                if (exclude != null && exclude.Contains(m.name)) continue;
                UnityEngine.Object.Destroy(m);
            }
        }

        public static void DisableMono(GameObject obj)
        {
            // Inactive descendants are not searched, so their scripts stay enabled.
            var monos = obj.GetComponentsInChildren<MonoBehaviour>();
            foreach (MonoBehaviour m in monos)
            {
                m.enabled = false;
            }
        }
		
        public static void DestroyCollider(GameObject obj)
        {
            var colliders = obj.GetComponentsInChildren<Collider>();
            foreach (Collider c in colliders)
            {
                // DestroyImmediate removes the colliders at once, so physics queries later in the
                // same frame no longer see them. Colliders on inactive descendants are not found.
                GameObject.DestroyImmediate(c);
            }
        }
		
		//分析的时候debug用
        public static void DrawBounds(Bounds bounds)
        {
            // Draws the box's 12 edges as blue Debug lines that last 5 seconds; nothing is drawn
            // outside play mode. In these names, front is +x, top is +y and left is +z.
            if (!Application.isPlaying) return;
            Vector3 v3FrontTopLeft = bounds.center + new Vector3(bounds.extents.x, bounds.extents.y, bounds.extents.z);
            Vector3 v3FrontTopRight = bounds.center + new Vector3(bounds.extents.x, bounds.extents.y, -bounds.extents.z);
            Vector3 v3FrontBottomLeft = bounds.center + new Vector3(bounds.extents.x, -bounds.extents.y, bounds.extents.z);
            Vector3 v3FrontBottomRight = bounds.center + new Vector3(bounds.extents.x, -bounds.extents.y, -bounds.extents.z);
            Vector3 v3BackTopLeft = bounds.center + new Vector3(-bounds.extents.x, bounds.extents.y, bounds.extents.z);
            Vector3 v3BackTopRight = bounds.center + new Vector3(-bounds.extents.x, bounds.extents.y, -bounds.extents.z);
            Vector3 v3BackBottomLeft = bounds.center + new Vector3(-bounds.extents.x, -bounds.extents.y, bounds.extents.z);
            Vector3 v3BackBottomRight = bounds.center + new Vector3(-bounds.extents.x, -bounds.extents.y, -bounds.extents.z);

            Debug.DrawLine(v3BackBottomLeft, v3FrontBottomLeft, Color.blue, 5);
            Debug.DrawLine(v3BackBottomLeft, v3BackTopLeft, Color.blue, 5);
            Debug.DrawLine(v3FrontTopLeft, v3FrontBottomLeft, Color.blue, 5);
            Debug.DrawLine(v3FrontTopLeft, v3BackTopLeft, Color.blue, 5);
            Debug.DrawLine(v3BackBottomRight, v3FrontBottomRight, Color.blue, 5);
            Debug.DrawLine(v3BackBottomRight, v3BackTopRight, Color.blue, 5);
            Debug.DrawLine(v3FrontTopRight, v3FrontBottomRight, Color.blue, 5);
            Debug.DrawLine(v3FrontTopRight, v3BackTopRight, Color.blue, 5);
            Debug.DrawLine(v3BackBottomRight, v3BackBottomLeft, Color.blue, 5);
            Debug.DrawLine(v3FrontBottomRight, v3FrontBottomLeft, Color.blue, 5);
            Debug.DrawLine(v3BackTopRight, v3BackTopLeft, Color.blue, 5);
            Debug.DrawLine(v3FrontTopRight, v3FrontTopLeft, Color.blue, 5);
        }
		
		//残骸生成
        public static void RemoveAnimAndPartical(ItemDrop[] objs, bool keepAnim = false, bool KeepPartical = false)
        {
            List<GameObject> gameObjects = new List<GameObject>();
            foreach (var item in objs)
            {
                // The wrapper collects each drop's GameObject and then applies the same removal as
                // the GameObject[] overload.
                gameObjects.Add(item.gameObject);
            }
            RemoveAnimAndPartical(gameObjects.ToArray(), keepAnim, KeepPartical);
        }
		//残骸生成
        public static void RemoveAnimAndPartical(GameObject[] objs, bool keepAnim, bool KeepPartical)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i] != null)
                {
                    GameObject go = objs[i];
                    if (!keepAnim)//去动作
                    {
                        // Only the first Animator found is removed, while every ParticleSystem
                        // below is removed. Both are destroyed at the end of the frame, and null
                        // entries are skipped.
                        Animator ator = go.GetComponentInChildren<Animator>();
                        UnityEngine.Object.Destroy(ator);
                    }
                    if (!KeepPartical) //去粒子
                    {
                        ParticleSystem[] par = go.GetComponentsInChildren<ParticleSystem>();
                        foreach (var item in par)
                        {
                            UnityEngine.Object.Destroy(item);
                        }
                    }
                }
            }
        }
        #region 字符串操作
        public static List<int> GetStringListInt(string data, char splitChar = ',')
        {
            List<int> strs = new List<int>();

            try
            {
                // Same partial-result rule as StringToInt: values parsed before a bad entry are
                // kept, and the whole input is logged.
                string[] strArr = data.Split(splitChar);
                foreach (var item in strArr)
                {
                    strs.Add(int.Parse(item));
                }
            }
            catch
            {
                Debug.LogError("format Error: " + data);
            }
            return strs;
        }

        //匹配并且不匹配首尾，以及替换 start end之前的字符串 #begin#test1#end# 结果：#begin#test2#end#
        public static string ReplaceStartToEnd(string str, string start, string end, string replace)
        {
            // start and end are inserted as regex text, not escaped, so characters such as '.' or
            // '(' keep their regex meaning. The lookarounds leave the delimiters in place, and the
            // lazy match replaces the text inside each start/end pair separately.
            Regex rx = new Regex("(?<=(" + start + "))[.\\s\\S]*?(?=(" + end + "))", RegexOptions.Multiline | RegexOptions.Singleline);
            return rx.Replace(str, replace);
        }

        //匹配并且不匹配首尾 start end之前的字符串 #begin#test1#end# 结果：test1
        public static string MatchStartToEnd(string str, string start, string end)
        {
            Regex rx = new Regex("(?<=(" + start + "))[.\\s\\S]*?(?=(" + end + "))", RegexOptions.Multiline | RegexOptions.Singleline);
            // Only the first match is returned; when nothing matches, Match.Value is an empty
            // string.
            return rx.Match(str).Value;
        }

        #endregion

        public static string GetActorForm(string avatarName)
        {
            // Substring test in table order, so the first listed form wins. Example: "medium_tall"
            // returns "_medium". No match gives an empty string.
            foreach (var f in GameUtils.ActorForms)
            {
                if (avatarName.Contains(f))
                {
                    return "_" + f;
                }
            }

            return string.Empty;
        }

        public static int GetActorFormIndex(string avatarName)
        {
            // Returns the table position of the first form contained in the name, or -1 when none
            // is.
            for (int i = 0; i < GameUtils.ActorForms.Length; i++)
            {
                if (avatarName.Contains(GameUtils.ActorForms[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        public static void ReplaceWithUnlitShader(GameObject obj)
        {
            // Shader.Find returns null when the shader is not available, and that null would then
            // be assigned to every material.
            Shader shader = Shader.Find("Unlit/Transparent Cutout");
            Renderer[] renders = obj.GetComponentsInChildren<Renderer>();

            for (int r = 0; r < renders.Length; r++)
            {
                for (int m = 0; m < renders[r].materials.Length; m++)
                {
                    renders[r].materials[m].shader = shader;
                }
            }
        }

        public static T Random<T>(T[] list)
        {
            // Range with int arguments excludes the maximum, so every index is reachable. An empty
            // array throws on the lookup.
            int ran = UnityEngine.Random.Range(0, list.Length);
            return list[ran];
        }
        // 随机整理添加到list
        public static List<T> RandomSortList<T>(T[] list)
        {
            // Copying first leaves the array's order untouched, since the List overload shuffles in
            // place.
            List<T> tempList = new List<T>(list);
            return RandomSortList<T>(tempList);
        }

        /// <summary>
        /// 重新整理
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        public static List<T> RandomSortList<T>(List<T> list)
        {
            // Fisher–Yates shuffle in place: each position from the end swaps with a random index
            // at or below it. The list passed in is the one returned, not a copy.
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
            return list;
        }

        //参数 : "C://engine_config.xml"
        public static string ReadAllText(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("File not exist :" + path);
                return null;
            }

            string str;
            // FileShare.ReadWrite lets the read succeed while another process has the file open
            // for writing.
            using (FileStream fTemp1 = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                int iTemp1 = (int)fTemp1.Length;
                byte[] btTemp1 = new byte[iTemp1];
                fTemp1.Read(btTemp1, 0, iTemp1);
                // A UTF-8 byte-order mark, if present, stays in the string as a leading U+FEFF
                // character.
                str = Encoding.UTF8.GetString(btTemp1);
            }
            return str;
        }
    }
}
