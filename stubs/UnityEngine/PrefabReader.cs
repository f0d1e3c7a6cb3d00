// Stand-in for Unity's asset loading from Resources folders (Resources.Load's files, LoadAsync,
// UnloadUnusedAssets, TextAsset). Assets are plain files under Application.dataPath + "/Resources/":
// a TextAsset is any <path>.txt/.json/.xml/.csv/.bytes file there, a ScriptableObject asked by its
// type is a <path>.asset file of its serialized fields as JSON (an Object field by its Resources
// path; "m_Script" names a derived class by its full name; a Mesh likewise, its blend-shape names
// as "blendShapeNames"), a prefab is a <path>.prefab text file in this format:
//
//   # Prefabs/Example.prefab: lines starting with # are comments
//   Example {"tag":"Player","layer":5,"active":true}
//     + UnityEngine.AudioSource {"loop":true}
//     + Cyrivan.AudioNs.AudioPlayer {"bgmAudio":"Bgm","effects2D":["Fx/A","Fx/B"]}
//     Bgm
//       + AudioSource
//
// - A line is a GameObject: its name, then optionally a JSON object with tag, layer, active and
//   position (its local position, [x, y] or [x, y, z]) and rotation (its local Euler angles,
//   [x, y, z]).
//   The first one is the root; an object indented deeper than the one above is its child.
// - A line "Name @Path" is a copy of the prefab at Resources path Path (a nested prefab), named
//   Name; its own lines may follow it as for any object.
// - A line "+ Type {json}" adds a component (a full type name, or one found by its short name)
//   to the object above it, and sets its serialized fields from the JSON, by JsonUtility's rules.
// - A field holding a GameObject or Component takes a path inside the prefab ("" is the root,
//   "A/B" a child as Transform.Find finds it); a field of another Object type (Sprite, AudioClip,
//   Material...) takes a Resources path and is loaded from there.
// The prefab is built as an asset outside the scene, so its scripts wake only in the copies that
// Instantiate makes. Nested classes and arrays left out of the JSON start empty, as Unity's
// serializer makes them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone
        {
            get { return true; }
        }
    }

    /// <summary>Loads finish at once; a coroutine yielding one resumes the next frame.</summary>
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static partial class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".json", ".xml", ".csv", ".bytes" };
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

        static string Folder
        {
            get { return Path.Combine(Application.dataPath, "Resources"); }
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest { asset = Load(path) };
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { asset = Load<T>(path) };
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }

        static partial void LoadFromFile(string path, Type type, ref Object result)
        {
            string file = Path.Combine(Folder, path);
            if ((type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                && File.Exists(file + ".prefab"))
            {
                GameObject prefab;
                if (!s_Prefabs.TryGetValue(file, out prefab) || prefab == null)
                {
                    EngineLoop.s_AssetScope++;
                    try
                    {
                        prefab = ReadPrefab(File.ReadAllLines(file + ".prefab"), file + ".prefab");
                    }
                    finally
                    {
                        EngineLoop.s_AssetScope--;
                    }
                    s_Prefabs[file] = prefab;
                }
                result = typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : (Object)prefab;
                return;
            }
            if ((typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Mesh)) && File.Exists(file + ".asset"))
            {
                // A ScriptableObject (or a Mesh) asset: its serialized fields as JSON in
                // <path>.asset; an Object field takes a Resources path; "m_Script" names its class
                // (full name) when it is derived from the type asked.
                var json = (Dictionary<string, object>)MiniJson.Parse(File.ReadAllText(file + ".asset", Encoding.UTF8));
                object script;
                if (json.TryGetValue("m_Script", out script))
                {
                    type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType((string)script)).First(t => t != null);
                }
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileName(path);
                SerializedFields.Read(asset, json, Load, false);
                result = asset;
                return;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in TextExtensions)
                {
                    if (File.Exists(file + ext))
                    {
                        result = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ext, Encoding.UTF8) };
                        return;
                    }
                }
            }
        }

        static partial void LoadAllFromFiles(string path, Type type, List<Object> found)
        {
            string dir = Path.Combine(Folder, path);
            if (!Directory.Exists(dir))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string ext = Path.GetExtension(file);
                if (ext != ".prefab" && Array.IndexOf(TextExtensions, ext) < 0)
                {
                    continue;
                }
                string asset = file.Substring(Folder.Length + 1, file.Length - Folder.Length - 1 - ext.Length).Replace('\\', '/');
                Object obj = null;
                LoadFromFile(asset, type, ref obj);
                if (obj != null && type.IsInstanceOfType(obj))
                {
                    found.Add(obj);
                }
            }
        }

        sealed class PendingFields
        {
            public Component component;
            public Dictionary<string, object> json;
        }

        static GameObject ReadPrefab(string[] lines, string file)
        {
            GameObject root = null;
            var stack = new List<KeyValuePair<int, GameObject>>();
            var pending = new List<PendingFields>();
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].TrimEnd();
                string text = line.TrimStart();
                if (text.Length == 0 || text[0] == '#')
                {
                    continue;
                }
                int indent = line.Length - text.Length;
                while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent)
                {
                    stack.RemoveAt(stack.Count - 1);
                }
                string head = text;
                Dictionary<string, object> json = null;
                int brace = text.IndexOf('{');
                if (brace >= 0)
                {
                    head = text.Substring(0, brace).Trim();
                    json = (Dictionary<string, object>)MiniJson.Parse(text.Substring(brace));
                }
                GameObject owner = stack.Count > 0 ? stack[stack.Count - 1].Value : null;
                if (head.StartsWith("+"))
                {
                    if (owner == null)
                    {
                        throw new FormatException(file + ":" + (n + 1) + ": a component line needs an object above it");
                    }
                    Type type = FindType(head.Substring(1).Trim(), file, n);
                    Component c = owner.AddComponent(type);
                    pending.Add(new PendingFields { component = c, json = json ?? new Dictionary<string, object>() });
                    continue;
                }
                if (owner == null && root != null)
                {
                    throw new FormatException(file + ":" + (n + 1) + ": a prefab has one root object");
                }
                GameObject go;
                int at = head.IndexOf('@');
                if (at >= 0)
                {
                    GameObject nested = (GameObject)Load(head.Substring(at + 1).Trim(), typeof(GameObject));
                    if (nested == null)
                    {
                        throw new FormatException(file + ":" + (n + 1) + ": no prefab '" + head.Substring(at + 1).Trim() + "'");
                    }
                    go = Object.Instantiate(nested);
                    go.name = head.Substring(0, at).Trim();
                }
                else
                {
                    go = new GameObject(head);
                }
                object value;
                if (json != null && json.TryGetValue("tag", out value))
                {
                    go.tag = (string)value;
                }
                if (json != null && json.TryGetValue("layer", out value))
                {
                    go.layer = int.Parse((string)value);
                }
                if (json != null && json.TryGetValue("active", out value) && !(bool)value)
                {
                    go.SetActive(false);
                }
                if (json != null && json.TryGetValue("position", out value))
                {
                    var xyz = ((List<object>)value).Select(v => float.Parse((string)v, System.Globalization.CultureInfo.InvariantCulture)).ToList();
                    go.transform.localPosition = new Vector3(xyz[0], xyz[1], xyz.Count > 2 ? xyz[2] : 0f);
                }
                if (json != null && json.TryGetValue("rotation", out value))
                {
                    var xyz = ((List<object>)value).Select(v => float.Parse((string)v, System.Globalization.CultureInfo.InvariantCulture)).ToList();
                    go.transform.localEulerAngles = new Vector3(xyz[0], xyz[1], xyz[2]);
                }
                if (owner != null)
                {
                    go.transform.SetParent(owner.transform, false);
                }
                else
                {
                    root = go;
                }
                stack.Add(new KeyValuePair<int, GameObject>(indent, go));
            }
            if (root == null)
            {
                throw new FormatException(file + ": no object in the prefab");
            }
            Func<string, Type, Object> resolve = (path, type) =>
            {
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
                    if (t == null)
                    {
                        return null;
                    }
                    return type == typeof(GameObject) ? (Object)t.gameObject : t.GetComponent(type);
                }
                return Load(path, type);
            };
            foreach (PendingFields p in pending)
            {
                SerializedFields.Read(p.component, p.json, resolve, true);
            }
            return root;
        }

        static Type FindType(string name, string file, int line)
        {
            Type found = null;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type t in types)
                {
                    if (typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name))
                    {
                        if (t.FullName == name)
                        {
                            return t;
                        }
                        if (found != null && found != t)
                        {
                            throw new FormatException(file + ":" + (line + 1) + ": '" + name + "' names more than one component type");
                        }
                        found = t;
                    }
                }
            }
            if (found == null)
            {
                throw new FormatException(file + ":" + (line + 1) + ": no component type '" + name + "'");
            }
            return found;
        }
    }
}
