// Stand-in for the Unity engine: asset bundles, their manifest and the bundle cache. A bundle is named by
// the last segment of its URL's path; its content is the folder Resources/AssetBundles/<name>/ (view files,
// text assets). The manifest bundle (named AssetBundle-<platform>) lists the folders found there. An asset
// of an art type that has no file loads as a blank placeholder of the requested type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    [Serializable]
    public struct Hash128
    {
        uint m_u32_0;
        uint m_u32_1;
        uint m_u32_2;
        uint m_u32_3;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
        {
            m_u32_0 = u32_0;
            m_u32_1 = u32_1;
            m_u32_2 = u32_2;
            m_u32_3 = u32_3;
        }

        public bool isValid
        {
            get { return m_u32_0 != 0 || m_u32_1 != 0 || m_u32_2 != 0 || m_u32_3 != 0; }
        }

        internal static Hash128 FromBytes(byte[] b)
        {
            return new Hash128(BitConverter.ToUInt32(b, 0), BitConverter.ToUInt32(b, 4), BitConverter.ToUInt32(b, 8), BitConverter.ToUInt32(b, 12));
        }

        public static Hash128 Parse(string hashString)
        {
            byte[] b = new byte[16];
            for (int i = 0; i < 16 && i * 2 + 1 < hashString.Length; i++)
                b[i] = Convert.ToByte(hashString.Substring(i * 2, 2), 16);
            return FromBytes(b);
        }

        /// <summary>The 32 hex digits of the hash.</summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(32);
            foreach (uint u in new[] { m_u32_0, m_u32_1, m_u32_2, m_u32_3 })
            {
                foreach (byte b in BitConverter.GetBytes(u))
                    sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        public static bool operator ==(Hash128 a, Hash128 b)
        {
            return a.m_u32_0 == b.m_u32_0 && a.m_u32_1 == b.m_u32_1 && a.m_u32_2 == b.m_u32_2 && a.m_u32_3 == b.m_u32_3;
        }

        public static bool operator !=(Hash128 a, Hash128 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Hash128 && this == (Hash128)obj;
        }

        public override int GetHashCode()
        {
            return (int)(m_u32_0 ^ m_u32_1 ^ m_u32_2 ^ m_u32_3);
        }
    }

    /// <summary>The cache of downloaded bundles. The bundles of the store (Resources/AssetBundles) count as
    /// cached with the hash the manifest gives them; a bundle downloaded in this run is cached from then on.</summary>
    public static class Caching
    {
        static readonly HashSet<string> s_downloaded = new HashSet<string>();

        public static bool ready
        {
            get { return true; }
        }

        public static bool enabled { get; set; } = true;
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;

        public static bool IsVersionCached(string url, Hash128 hash)
        {
            string name = AssetBundle.NameFromUrl(url);
            if (s_downloaded.Contains(name + "|" + hash))
                return true;
            return AssetBundle.StoreFolder(name) != null && AssetBundle.FolderHash(name) == hash;
        }

        /// <summary>Forgets the downloads of this run; the store's bundles stay.</summary>
        public static bool CleanCache()
        {
            s_downloaded.Clear();
            return true;
        }

        internal static void Add(string url, Hash128 hash)
        {
            s_downloaded.Add(AssetBundle.NameFromUrl(url) + "|" + hash);
        }
    }

    public class AssetBundle : Object
    {
        const string ManifestBundlePrefix = "AssetBundle-";
        readonly string m_folder;
        readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

        AssetBundle(string bundleName)
        {
            name = bundleName;
            m_folder = StoreFolder(bundleName);
        }

        /// <summary>Where the bundles' folders lie: Resources/AssetBundles under Application.dataPath.</summary>
        internal static string StorePath
        {
            get { return Path.Combine(Application.dataPath, "AssetBundles"); }
        }

        /// <summary>The bundle's folder in the store (names match whatever their case), or null.</summary>
        internal static string StoreFolder(string bundleName)
        {
            if (!Directory.Exists(StorePath))
                return null;
            foreach (string dir in Directory.GetDirectories(StorePath))
            {
                if (string.Equals(Path.GetFileName(dir), bundleName, StringComparison.OrdinalIgnoreCase))
                    return dir;
            }
            return null;
        }

        internal static string NameFromUrl(string url)
        {
            Uri uri;
            string path = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.AbsolutePath : url.Split('?')[0];
            return Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
        }

        internal static AssetBundle FromUrl(string url)
        {
            return new AssetBundle(NameFromUrl(url));
        }

        /// <summary>A bundle's hash: of the names and contents of the files in its folder.</summary>
        internal static Hash128 FolderHash(string bundleName)
        {
            string folder = StoreFolder(bundleName);
            if (folder == null)
                return new Hash128();
            using (MD5 md5 = MD5.Create())
            {
                List<string> files = new List<string>(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                using (MemoryStream all = new MemoryStream())
                {
                    foreach (string f in files)
                    {
                        byte[] n = Encoding.UTF8.GetBytes(Path.GetRelativePath(folder, f).ToLowerInvariant());
                        all.Write(n, 0, n.Length);
                        byte[] c = File.ReadAllBytes(f);
                        all.Write(c, 0, c.Length);
                    }
                    return Hash128.FromBytes(md5.ComputeHash(all.ToArray()));
                }
            }
        }

        public bool isStreamedSceneAssetBundle
        {
            get { return false; }
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        /// <summary>An asset by its path in the bundle ("assets/.../foo.png", any case) or by its file name.</summary>
        public Object LoadAsset(string name, Type type)
        {
            if (m_destroyed)
                throw new InvalidOperationException("The AssetBundle '" + this.name + "' has been unloaded.");
            if (type == typeof(AssetBundleManifest) && this.name.StartsWith(ManifestBundlePrefix, StringComparison.Ordinal))
                return name == "AssetBundleManifest" ? Keep(name + "|manifest", new AssetBundleManifest { name = name }) : null;
            string key = name.ToLowerInvariant() + "|" + type.FullName;
            Object asset;
            if (m_loaded.TryGetValue(key, out asset))
                return asset;
            string file = FindFile(name);
            asset = file == null ? ArtAsset.Placeholder(type, name) : ArtAsset.FromFile(file, type, name);
            return asset == null ? null : Keep(key, asset);
        }

        Object Keep(string key, Object asset)
        {
            m_loaded[key] = asset;
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            return new AssetBundleRequest(LoadAsset(name, type));
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name)
        {
            return LoadAssetAsync(name, typeof(T));
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> list = new List<T>();
            if (m_folder == null)
                return list.ToArray();
            foreach (string file in Directory.GetFiles(m_folder, "*", SearchOption.AllDirectories))
            {
                T asset = LoadAsset(ArtAsset.AssetName(Path.GetRelativePath(m_folder, file)), typeof(T)) as T;
                if (asset != null)
                    list.Add(asset);
            }
            return list.ToArray();
        }

        public string[] GetAllAssetNames()
        {
            List<string> names = new List<string>();
            if (m_folder != null)
            {
                foreach (string file in Directory.GetFiles(m_folder, "*", SearchOption.AllDirectories))
                    names.Add(ArtAsset.AssetName(Path.GetRelativePath(m_folder, file)).ToLowerInvariant());
            }
            return names.ToArray();
        }

        /// <summary>Frees the bundle; with true the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_loaded.Values)
                    DestroyImmediate(o, true);
            }
            m_loaded.Clear();
            m_destroyed = true;
        }

        /// <summary>The file of an asset: its path below the folder, any case, with ".json" after a
        /// ".prefab"; failing that the first file of that file name.</summary>
        string FindFile(string assetName)
        {
            if (m_folder == null)
                return null;
            string wanted = assetName.Replace('\\', '/').ToLowerInvariant();
            string wantedFile = wanted.Substring(wanted.LastIndexOf('/') + 1);
            string byFileName = null;
            foreach (string file in Directory.GetFiles(m_folder, "*", SearchOption.AllDirectories))
            {
                string rel = ArtAsset.AssetName(Path.GetRelativePath(m_folder, file)).ToLowerInvariant();
                if (rel == wanted)
                    return file;
                if (byFileName == null && rel.Substring(rel.LastIndexOf('/') + 1) == wantedFile)
                    byFileName = file;
            }
            return byFileName;
        }
    }

    public class AssetBundleManifest : Object
    {
        public string[] GetAllAssetBundles()
        {
            List<string> names = new List<string>();
            if (Directory.Exists(AssetBundle.StorePath))
            {
                foreach (string dir in Directory.GetDirectories(AssetBundle.StorePath))
                    names.Add(Path.GetFileName(dir).ToLowerInvariant());
            }
            names.Sort(StringComparer.Ordinal);
            return names.ToArray();
        }

        /// <summary>The store's bundles depend on none other.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            return new string[0];
        }

        public string[] GetDirectDependencies(string assetBundleName)
        {
            return new string[0];
        }

        /// <summary>The hash of a bundle of the store; an unknown bundle's is zero, as in Unity.</summary>
        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            return AssetBundle.FolderHash(assetBundleName);
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        readonly Object m_asset;

        internal AssetBundleRequest(Object asset)
        {
            m_asset = asset;
        }

        public Object asset
        {
            get { return m_asset; }
        }

        public Object[] allAssets
        {
            get { return m_asset == null ? new Object[0] : new[] { m_asset }; }
        }
    }

    /// <summary>Assets that are files: view files, text, and art, which has no content here (a texture,
    /// sprite, sound, model, material or animation is a blank placeholder named after its file).</summary>
    internal static class ArtAsset
    {
        static readonly string[] s_textExtensions = { ".txt", ".bytes", ".csv", ".json", ".xml", ".tsv", ".html", ".htm", ".yaml" };

        /// <summary>An asset's name from its file's path: a view file "x.prefab.json" is the asset "x.prefab".</summary>
        public static string AssetName(string relativePath)
        {
            string name = relativePath.Replace('\\', '/');
            return name.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 5) : name;
        }

        /// <summary>The type an asset file holds, from its extension.</summary>
        static Type TypeOf(string assetName)
        {
            string ext = Path.GetExtension(assetName).ToLowerInvariant();
            switch (ext)
            {
                case ".prefab":
                case ".fbx":
                    return typeof(GameObject);
                case ".png":
                case ".jpg":
                case ".jpeg":
                case ".tga":
                case ".psd":
                    return typeof(Texture2D);
                case ".mp3":
                case ".wav":
                case ".ogg":
                    return typeof(AudioClip);
                case ".mat":
                    return typeof(Material);
                case ".anim":
                    return typeof(AnimationClip);
                case ".mixer":
                    return typeof(UnityEngine.Audio.AudioMixer);
            }
            return Array.IndexOf(s_textExtensions, ext) >= 0 ? typeof(TextAsset) : null;
        }

        static bool IsArt(Type type)
        {
            return type == typeof(GameObject) || typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite)
                || type == typeof(AudioClip) || type == typeof(Material) || type == typeof(AnimationClip);
        }

        /// <summary>Resources.Load's reader of an art file (the file's own name names the asset).</summary>
        public static Object FromFile(string file)
        {
            return FromFile(file, null, AssetName(Path.GetFileName(file)));
        }

        /// <summary>The asset a file holds, as the requested type (null when it cannot be one).</summary>
        public static Object FromFile(string file, Type requested, string assetName)
        {
            Type held = TypeOf(AssetName(file));
            Object asset;
            if (held == typeof(GameObject))
                asset = file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? ViewFile.Load(file) : Placeholder(typeof(GameObject), assetName);
            else if (held == typeof(TextAsset))
                asset = new TextAsset(File.ReadAllBytes(file));
            else if (held == typeof(UnityEngine.Audio.AudioMixer))
                asset = UnityEngine.Audio.AudioMixer.Load(file);
            else if (held != null)
                asset = Placeholder(held, assetName);
            else
                return null;
            asset.name = BaseName(assetName);
            return Convert(asset, requested);
        }

        /// <summary>A blank object of an art type, named after the asset; null for any other type.</summary>
        public static Object Placeholder(Type requested, string assetName)
        {
            Type type = requested == typeof(Object) ? TypeOf(assetName) : requested;
            if (type == null || !IsArt(type))
                return null;
            Object asset;
            if (type == typeof(GameObject))
            {
                bool was = EngineLoop.LoadingAsset;
                EngineLoop.LoadingAsset = true;
                asset = new GameObject(BaseName(assetName));
                EngineLoop.LoadingAsset = was;
            }
            else if (type == typeof(Sprite))
                asset = Sprite.Create((Texture2D)Placeholder(typeof(Texture2D), assetName), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            else if (typeof(Texture).IsAssignableFrom(type))
                asset = new Texture2D(1, 1);
            else if (type == typeof(Material))
                asset = new Material(Shader.Find("Standard"));
            else
                asset = (Object)Activator.CreateInstance(type, true);
            asset.name = BaseName(assetName);
            return Convert(asset, requested);
        }

        /// <summary>The asset as the requested type: a texture as a sprite over it, a prefab as its component.</summary>
        public static Object Convert(Object asset, Type requested)
        {
            if (requested == null || requested.IsInstanceOfType(asset))
                return asset;
            Texture2D texture = asset as Texture2D;
            if (texture != null && requested == typeof(Sprite))
            {
                Sprite s = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                s.name = texture.name;
                return s;
            }
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(requested))
                return go.GetComponent(requested);
            return null;
        }

        static string BaseName(string assetName)
        {
            string file = assetName.Replace('\\', '/');
            file = file.Substring(file.LastIndexOf('/') + 1);
            if (file.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase))
                file = file.Substring(0, file.Length - 5);
            return Path.GetFileNameWithoutExtension(file);
        }
    }
}
