// Stand-in for Unity's Resources and its assets (Sprite, TextAsset, AudioClip, AssetBundle), with
// a loader for the prefab files (Resources/**/*.json beside the program, format in DESIGN.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AssetBundle : Object
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> m_Placeholders = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load<Object>(path);
        }

        /// <summary>
        /// GameObject (or untyped): the prefab asset, null without a file. TextAsset: the file's
        /// text. Sprite and AudioClip: art and sound are not shipped, so a blank placeholder named
        /// after the path's last part.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            Type type = typeof(T);
            // Unity loads the real sprite or clip. This stub builds an empty object once per type
            // and path and returns that same object on later calls.
            if (type == typeof(Sprite) || type == typeof(AudioClip))
            {
                string key = type.Name + ":" + path;
                if (!m_Placeholders.TryGetValue(key, out Object asset))
                {
                    asset = (Object)Activator.CreateInstance(type);
                    asset.name = path.Substring(path.LastIndexOf('/') + 1);
                    m_Placeholders[key] = asset;
                }
                return (T)asset;
            }
            // Only a file named path plus ".json" is looked up. A TextAsset is therefore found
            // only in that form, where Unity also loads .txt, .bytes and other text extensions.
            string file = PrefabLoader.FindFile(path + ".json");
            if (file == null)
            {
                return null;
            }
            if (type == typeof(TextAsset))
            {
                return (T)(Object)new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
            }
            // Any other requested type gives null here even when the file exists. An untyped load
            // always treats the file as a prefab, while Unity would give a TextAsset for a text
            // file.
            return type.IsAssignableFrom(typeof(GameObject)) ? (T)(Object)PrefabLoader.LoadAsset(file) : null;
        }
    }

    internal sealed class PrefabNode
    {
        public string Name { get; set; }
        public List<string> Components { get; set; } = new List<string>();
        public Dictionary<string, string> Fields { get; set; } = new Dictionary<string, string>();
        public List<PrefabNode> Children { get; set; } = new List<PrefabNode>();
        public string Click { get; set; }
        public Dictionary<string, JsonElement> Values { get; set; } = new Dictionary<string, JsonElement>();
        public bool Active { get; set; } = true;
    }

    internal static class PrefabLoader
    {
        static readonly Dictionary<string, GameObject> m_Assets = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> m_Types = new Dictionary<string, Type>();
        static readonly JsonSerializerOptions m_Options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip
        };
        static int m_Building;

        /// <summary>
        /// True while a tree is built: its components get no messages until it is whole.
        /// </summary>
        internal static bool Building
        {
            get { return m_Building > 0; }
        }

        /// <summary>
        /// The file under Resources/, matched without regard to case as Unity's Resources.Load
        /// is (the game loads both "Prefab/Load/Loading" and "Prefab/Load/loading").
        /// </summary>
        internal static string FindFile(string relative)
        {
            string current = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] parts = relative.Split('/');
            for (int i = 0; i < parts.Length && current != null; i++)
            {
                bool last = i == parts.Length - 1;
                string exact = Path.Combine(current, parts[i]);
                if (last ? File.Exists(exact) : Directory.Exists(exact))
                {
                    current = exact;
                    continue;
                }
                if (!Directory.Exists(current))
                {
                    return null;
                }
                IEnumerable<string> entries = last ? Directory.EnumerateFiles(current) : Directory.EnumerateDirectories(current);
                current = entries.FirstOrDefault(e => string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase));
            }
            return current;
        }

        /// <summary>
        /// The asset: a tree outside the world (no messages, not found by Find), cached per file.
        /// </summary>
        internal static GameObject LoadAsset(string file)
        {
            if (!m_Assets.TryGetValue(file, out GameObject asset))
            {
                PrefabNode node = JsonSerializer.Deserialize<PrefabNode>(File.ReadAllText(file), m_Options);
                asset = Build(node, false);
                asset.m_Prefab = node;
                m_Assets[file] = asset;
            }
            return asset;
        }

        /// <summary>
        /// A new live tree from the asset's file, named "&lt;name&gt;(Clone)", then Awake (and
        /// OnEnable) for its active objects.
        /// </summary>
        internal static GameObject Instantiate(GameObject asset, Vector3 position)
        {
            // Unity clones the given object as it stands, including changes made to it at runtime.
            // This stub rebuilds the clone from the parsed file, so such changes are lost, and it
            // sets only the position.
            GameObject clone = Build(asset.m_Prefab, true);
            clone.name = asset.m_Prefab.Name + "(Clone)";
            clone.transform.position = position;
            PlayerLoop.Activate(clone);
            return clone;
        }

        static GameObject Build(PrefabNode node, bool live)
        {
            m_Building++;
            try
            {
                GameObject root = Create(node, live);
                Bind(node, root, root);
                return root;
            }
            finally
            {
                m_Building--;
            }
        }

        static GameObject Create(PrefabNode node, bool live)
        {
            GameObject go = new GameObject(node.Name, live);
            go.m_ActiveSelf = node.Active;
            foreach (string component in node.Components)
            {
                go.AddComponent(ResolveType(component));
            }
            foreach (PrefabNode child in node.Children)
            {
                Create(child, live).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void Bind(PrefabNode node, GameObject go, GameObject root)
        {
            foreach (KeyValuePair<string, JsonElement> value in node.Values)
            {
                string[] parts = value.Key.Split('.');
                Component owner = FindComponent(go, parts[0]) ?? throw Error(go, "no component " + parts[0]);
                MemberInfo member = Members(owner.GetType()).FirstOrDefault(m => m.Name == parts[1] && (m is FieldInfo || m is PropertyInfo))
                    ?? throw Error(go, "no member " + value.Key);
                if (member is FieldInfo field)
                {
                    field.SetValue(owner, value.Value.Deserialize(field.FieldType));
                }
                else
                {
                    PropertyInfo property = (PropertyInfo)member;
                    property.SetValue(owner, value.Value.Deserialize(property.PropertyType));
                }
            }
            foreach (KeyValuePair<string, string> field in node.Fields)
            {
                string[] parts = field.Key.Split('.');
                Component owner = FindComponent(go, parts[0]) ?? throw Error(go, "no component " + parts[0]);
                FieldInfo info = Members(owner.GetType()).OfType<FieldInfo>().FirstOrDefault(f => f.Name == parts[1])
                    ?? throw Error(go, "no field " + field.Key);
                Transform target = field.Value == "" ? go.transform : go.transform.Find(field.Value) ?? throw Error(go, "no child " + field.Value);
                object value = info.FieldType.IsAssignableFrom(typeof(GameObject)) ? target.gameObject
                    : target.gameObject.GetComponent(info.FieldType) ?? throw Error(go, "no " + info.FieldType.Name + " on " + field.Value);
                info.SetValue(owner, value);
            }
            Button button = node.Click == null ? null : go.GetComponent<Button>() ?? throw Error(go, "a click without a Button");
            if (node.Click == "GameObject.SetActive(false)")
            {
                button.onClick.AddListener(() => root.SetActive(false));
            }
            else if (node.Click != null)
            {
                string[] parts = node.Click.Split('.');
                Component owner = null;
                for (Transform t = go.transform; t != null && owner == null; t = t.m_Parent)
                {
                    owner = FindComponent(t.gameObject, parts[0]);
                }
                if (owner == null)
                {
                    throw Error(go, "no component " + parts[0] + " here or above");
                }
                MethodInfo method = Members(owner.GetType()).OfType<MethodInfo>().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == 0)
                    ?? throw Error(go, "no method " + node.Click);
                button.onClick.AddListener(() => method.Invoke(owner, BindingFlags.DoNotWrapExceptions, null, null, null));
            }
            for (int i = 0; i < node.Children.Count; i++)
            {
                Bind(node.Children[i], go.transform.m_Children[i].gameObject, root);
            }
        }

        static Component FindComponent(GameObject go, string typeName)
        {
            return go.m_Components.Find(c => c.GetType().Name == typeName);
        }

        /// <summary>
        /// Fields and methods of the type and its bases, private ones included.
        /// </summary>
        static IEnumerable<MemberInfo> Members(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                foreach (MemberInfo member in type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return member;
                }
            }
        }

        static Exception Error(GameObject go, string message)
        {
            return new InvalidOperationException("Prefab object " + go.name + ": " + message);
        }

        /// <summary>
        /// A component type by simple name, in any loaded assembly (the game's or this one).
        /// </summary>
        static Type ResolveType(string name)
        {
            if (!m_Types.TryGetValue(name, out Type found))
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    found = types.FirstOrDefault(t => t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);
                    if (found != null)
                    {
                        break;
                    }
                }
                m_Types[name] = found ?? throw new InvalidOperationException("Unknown component type in a prefab: " + name);
            }
            return found;
        }
    }
}
