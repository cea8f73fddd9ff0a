// Stand-in for the Unity engine: Resources.Load from the game's Resources folder (Application.dataPath),
// null where there is no file, as in Unity. A prefab is a view file "<path>.prefab.json": its object tree
// with names and component type names, and the values of the components' fields (see README, "Views").
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        /// <summary>File extensions Resources.Load tries, in order, and what each becomes.</summary>
        internal static readonly List<KeyValuePair<string, Func<string, Object>>> Loaders = new List<KeyValuePair<string, Func<string, Object>>>
        {
            new KeyValuePair<string, Func<string, Object>>(".prefab.json", ViewFile.Load),
            new KeyValuePair<string, Func<string, Object>>(".csv", TextFile),
            new KeyValuePair<string, Func<string, Object>>(".txt", TextFile),
            new KeyValuePair<string, Func<string, Object>>(".bytes", TextFile),
            new KeyValuePair<string, Func<string, Object>>(".json", TextFile),
            new KeyValuePair<string, Func<string, Object>>(".xml", TextFile),
            new KeyValuePair<string, Func<string, Object>>(".tsv", TextFile),
            new KeyValuePair<string, Func<string, Object>>(".png", ArtAsset.FromFile),
            new KeyValuePair<string, Func<string, Object>>(".jpg", ArtAsset.FromFile),
            new KeyValuePair<string, Func<string, Object>>(".mp3", ArtAsset.FromFile),
            new KeyValuePair<string, Func<string, Object>>(".wav", ArtAsset.FromFile),
            new KeyValuePair<string, Func<string, Object>>(".ogg", ArtAsset.FromFile),
            new KeyValuePair<string, Func<string, Object>>(".mat", ArtAsset.FromFile),
            new KeyValuePair<string, Func<string, Object>>(".anim", ArtAsset.FromFile),
            new KeyValuePair<string, Func<string, Object>>(".mixer", ArtAsset.FromFile),
        };

        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        static Object TextFile(string file)
        {
            return new TextAsset(File.ReadAllBytes(file));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            Object asset = LoadAsset(path);
            if (!Object.IsAlive(asset))
                return null;
            return ArtAsset.Convert(asset, systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string dir = Path.Combine(Application.dataPath, path);
            // A path that names one asset file, not a folder, gives an empty array in this stub,
            // whereas Unity returns that asset.
            if (!Directory.Exists(dir))
                return list.ToArray();
            foreach (string file in Directory.GetFiles(dir))
            {
                string rel = Path.Combine(path, StripExtension(Path.GetFileName(file)));
                T t = Load<T>(rel);
                if (t != null && !list.Contains(t))
                    list.Add(t);
            }
            return list.ToArray();
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll<Object>(path);
        }

        static string StripExtension(string file)
        {
            foreach (KeyValuePair<string, Func<string, Object>> loader in Loaders)
            {
                if (file.EndsWith(loader.Key, StringComparison.Ordinal))
                    return file.Substring(0, file.Length - loader.Key.Length);
            }
            return Path.GetFileNameWithoutExtension(file);
        }

        static Object LoadAsset(string path)
        {
            Object cached;
            if (s_cache.TryGetValue(path, out cached) && Object.IsAlive(cached))
                return cached;
            string baseFile = Path.Combine(Application.dataPath, path);
            foreach (KeyValuePair<string, Func<string, Object>> loader in Loaders)
            {
                string file = baseFile + loader.Key;
                if (!File.Exists(file))
                    continue;
                Object asset = loader.Value(file);
                if (asset == null)
                    continue;
                asset.name = Path.GetFileName(path);
                s_cache[path] = asset;
                return asset;
            }
            return null;
        }

        /// <summary>
        /// This stub does nothing, and the asset stays in the load cache, whereas Unity unloads the
        /// asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        /// <summary>
        /// This stub frees nothing and only returns a new operation, whereas Unity unloads the
        /// assets that nothing uses.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }

    /// <summary>Reads a view file into a prefab: a GameObject tree outside the scene that Instantiate copies.</summary>
    internal static class ViewFile
    {
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        public static Object Load(string file)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                bool was = EngineLoop.LoadingAsset;
                EngineLoop.LoadingAsset = true;
                try
                {
                    string name = Path.GetFileName(file);
                    name = name.Substring(0, name.Length - ".prefab.json".Length);
                    List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
                    GameObject root = Build(doc.RootElement, null, name, fields);
                    foreach (KeyValuePair<Component, JsonElement> f in fields)
                        SetMembers(f.Key, f.Value, root);
                    return root;
                }
                finally
                {
                    EngineLoop.LoadingAsset = was;
                }
            }
        }

        static GameObject Build(JsonElement e, Transform parent, string defaultName, List<KeyValuePair<Component, JsonElement>> fields)
        {
            JsonElement v;
            GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : defaultName);
            if (parent != null)
                go.transform.SetParent(parent, false);
            if (e.TryGetProperty("active", out v))
                go.m_activeSelf = v.GetBoolean();
            if (e.TryGetProperty("layer", out v))
                go.layer = v.GetInt32();
            if (e.TryGetProperty("tag", out v))
                go.tag = v.GetString();
            if (e.TryGetProperty("position", out v))
                go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
            if (e.TryGetProperty("scale", out v))
                go.transform.localScale = (Vector3)Convert(v, typeof(Vector3), null);
            if (e.TryGetProperty("components", out v))
            {
                foreach (JsonElement c in v.EnumerateArray())
                {
                    string typeName = c.ValueKind == JsonValueKind.String ? c.GetString() : c.GetProperty("type").GetString();
                    Type type = FindType(typeName);
                    if (type == null)
                        throw new InvalidDataException("view file names an unknown component type: " + typeName);
                    Component comp = go.GetComponent(type) is Transform ? go.transform : go.AddComponent(type);
                    if (c.ValueKind == JsonValueKind.Object)
                        fields.Add(new KeyValuePair<Component, JsonElement>(comp, c));
                }
            }
            if (e.TryGetProperty("children", out v))
            {
                foreach (JsonElement child in v.EnumerateArray())
                    Build(child, go.transform, "GameObject", fields);
            }
            return go;
        }

        internal static Type FindType(string name)
        {
            Type found;
            lock (s_types)
            {
                if (s_types.TryGetValue(name, out found))
                    return found;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false);
                if (t != null && typeof(Component).IsAssignableFrom(t))
                {
                    found = t;
                    break;
                }
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types;
                }
                foreach (Type candidate in types)
                {
                    if (candidate != null && candidate.Name == name && typeof(Component).IsAssignableFrom(candidate))
                    {
                        found = candidate;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            lock (s_types)
                s_types[name] = found;
            return found;
        }

        static void SetMembers(object target, JsonElement e, GameObject root)
        {
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Name == "type")
                    continue;
                MemberInfo member = FindMember(target.GetType(), p.Name);
                if (member == null)
                    throw new InvalidDataException("view file sets an unknown member " + target.GetType().Name + "." + p.Name);
                FieldInfo f = member as FieldInfo;
                if (f != null)
                    f.SetValue(target, Convert(p.Value, f.FieldType, root));
                else
                    ((PropertyInfo)member).SetValue(target, Convert(p.Value, ((PropertyInfo)member).PropertyType, root));
            }
        }

        static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite)
                    return p;
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                    return f;
            }
            return null;
        }

        static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
                type = underlying;
            if (typeof(Object).IsAssignableFrom(type))
                return v.ValueKind == JsonValueKind.Object ? Inline(v, type, root) : Reference(v.GetString(), type, root);
            if (type == typeof(string))
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(bool))
                return v.GetBoolean();
            if (type.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
            if (type.IsPrimitive || type == typeof(decimal))
                return System.Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                Type elem = type.GetElementType();
                Array a = Array.CreateInstance(elem, v.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray())
                    a.SetValue(Convert(item, elem, root), i++);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray())
                    list.Add(Convert(item, type.GetGenericArguments()[0], root));
                return list;
            }
            object value = Activator.CreateInstance(type, true);
            if (v.ValueKind == JsonValueKind.Array)
            {
                // A struct such as Vector3 or Color given as [x, y, z]: its fields in declaration order.
                FieldInfo[] fs = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray())
                {
                    fs[i].SetValue(value, Convert(item, fs[i].FieldType, root));
                    i++;
                }
                return value;
            }
            SetMembers(value, v, root);
            return value;
        }

        /// <summary>An asset that is not a game object (an animation clip...) written in place, with its members.</summary>
        static Object Inline(JsonElement v, Type type, GameObject root)
        {
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                throw new InvalidDataException("view file writes a " + type.Name + " in place; refer to it by \"@path\"");
            Object asset = (Object)Activator.CreateInstance(type, true);
            SetMembers(asset, v, root);
            return asset;
        }

        /// <summary>"@" is the prefab's root, "@A/B" the object at that path below it; a component-typed member
        /// gets that object's component of its type. Any other text names an asset to Resources.Load.</summary>
        static Object Reference(string text, Type type, GameObject root)
        {
            if (text == null)
                return null;
            if (!text.StartsWith("@"))
                return Resources.Load(text, type);
            Transform t = text.Length == 1 ? root.transform : root.transform.Find(text.Substring(1));
            if (t == null)
                throw new InvalidDataException("view file refers to a missing object " + text);
            if (type == typeof(GameObject) || type == typeof(Object))
                return t.gameObject;
            Component c = t.gameObject.GetComponent(type);
            if (c == null)
                throw new InvalidDataException("view file refers to " + text + " as a " + type.Name + ", which it lacks");
            return c;
        }
    }
}
