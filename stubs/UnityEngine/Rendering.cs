// Stand-in for the Unity engine: cameras, renderers, materials, textures, sprites, meshes, particles and
// render settings. They keep their state and draw nothing; camera projections are computed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3,
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
    }

    /// <summary>Layer names of the project's settings: Unity's built-in layers and the game's own
    /// (the numbers ChangeLayer.eLAYER uses).</summary>
    public struct LayerMask
    {
        static readonly string[] s_names = new string[32];

        static LayerMask()
        {
            s_names[0] = "Default";
            s_names[1] = "TransparentFX";
            s_names[2] = "Ignore Raycast";
            s_names[4] = "Water";
            s_names[5] = "UI";
            s_names[8] = "GUI";
            s_names[9] = "BackGround";
            s_names[10] = "Player";
            s_names[11] = "Enemy";
            s_names[12] = "Effects";
            s_names[18] = "Cutin";
            s_names[30] = "ObjectHide";
        }

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_names, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 ? s_names[layer] ?? "" : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    public class Shader : Object
    {
        /// <summary>Finds a shader by name; every shader the game names is there (it draws nothing).</summary>
        public static Shader Find(string name)
        {
            // An unknown name also gives a new shader here, so a null check after Find never
            // fires; Unity returns null when no shader of that name exists.
            return new Shader { name = name };
        }

        public bool isSupported
        {
            get { return true; }
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_properties = new Dictionary<string, object>(source.m_properties);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>
        /// True only for a property already set on this material, by a setter or copied from a
        /// source; Unity answers from the shader's declared properties, so there they exist before
        /// any Set call.
        /// </summary>
        public bool HasProperty(string propertyName) { return m_properties.ContainsKey(propertyName); }
        public void SetTexture(string propertyName, Texture value) { m_properties[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetColor(string propertyName, Color value) { m_properties[propertyName] = value; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetFloat(string propertyName, float value) { m_properties[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetVector(string propertyName, Vector4 value) { m_properties[propertyName] = value; }
        public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }

        internal override void OnCloned()
        {
            m_properties = new Dictionary<string, object>(m_properties);
        }

        T Get<T>(string propertyName, T fallback)
        {
            object value;
            return m_properties.TryGetValue(propertyName, out value) && value is T ? (T)value : fallback;
        }
    }

    public class Texture : Object
    {
        [SerializeField] internal int m_Width;
        [SerializeField] internal int m_Height;

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }

    /// <summary>A texture whose pixels are kept in memory (a blank placeholder texture is 0 by 0).</summary>
    public class Texture2D : Texture
    {
        Color[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
            m_pixels = new Color[width * height];
        }

        public TextureFormat format { get; private set; }

        public Color[] GetPixels()
        {
            return GetPixels(0);
        }

        public Color[] GetPixels(int miplevel)
        {
            // The mip level is ignored: every level gives a copy of the full width*height array,
            // where Unity gives that mip's smaller array.
            return (Color[])m_pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(colors, 0);
        }

        public void SetPixels(Color[] colors, int miplevel)
        {
            if (colors == null || colors.Length != m_pixels.Length)
                throw new ArgumentException("Array size must be at least width*height");
            m_pixels = (Color[])colors.Clone();
        }

        public Color GetPixel(int x, int y)
        {
            // Coordinates outside the texture are always clamped to the edge here, whatever
            // wrapMode holds; Unity clamps or repeats them by the wrap mode.
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return m_pixels[y * m_Width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < m_Width && y >= 0 && y < m_Height)
                m_pixels[y * m_Width + x] = color;
        }

        /// <summary>
        /// Empty: SetPixel changes are already in the array GetPixel reads, with or without Apply;
        /// in Unity, Apply uploads them to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public bool LoadImage(byte[] data)
        {
            // Never decodes: the texture keeps its size and pixels and false is returned, while
            // Unity decodes PNG or JPG data, resizes the texture to the image and returns true on
            // success.
            return false;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }

        public static RenderTexture active { get; set; }

        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }
    }

    public class Sprite : Object
    {
        Texture2D m_texture;
        Rect m_rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.m_texture = texture;
            s.m_rect = rect;
            s.name = texture == null ? "" : texture.name;
            return s;
        }

        public Texture2D texture
        {
            get { return m_texture; }
        }

        public Rect rect
        {
            get { return m_rect; }
        }

        public Rect textureRect
        {
            get { return m_rect; }
        }

        public Bounds bounds
        {
            // Uses a fixed 100 pixels per unit and centres the box on the origin whatever pivot
            // Create got; in Unity the pivot sits at the origin, so the centre moves unless the
            // pivot is the middle.
            get { return new Bounds(Vector3.zero, new Vector3(m_rect.width / 100f, m_rect.height / 100f, 0f)); }
        }
    }

    /// <summary>A mesh's arrays; as in Unity the properties hand out and take copies.</summary>
    public class Mesh : Object
    {
        [SerializeField] Vector3[] m_vertices = new Vector3[0];
        [SerializeField] Vector2[] m_uv = new Vector2[0];
        [SerializeField] Color[] m_colors = new Color[0];
        [SerializeField] int[] m_triangles = new int[0];
        [SerializeField] Bounds m_bounds;

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set
            {
                m_vertices = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_uv.Clone(); }
            set { m_uv = (Vector2[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])m_colors.Clone(); }
            set { m_colors = (Color[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])m_triangles.Clone(); }
            set { m_triangles = (int[])value.Clone(); }
        }

        public int vertexCount
        {
            get { return m_vertices.Length; }
        }

        public Bounds bounds
        {
            get { return m_bounds; }
            set { m_bounds = value; }
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                m_bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices)
                b.Encapsulate(v);
            m_bounds = b;
        }

        /// <summary>
        /// Empty: this mesh keeps no normals; Unity computes them from the vertices and triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }

        public void Clear()
        {
            m_vertices = new Vector3[0];
            m_uv = new Vector2[0];
            m_colors = new Color[0];
            m_triangles = new int[0];
            m_bounds = new Bounds();
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        bool m_ownMesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set
            {
                m_Mesh = value;
                m_ownMesh = false;
            }
        }

        /// <summary>As in Unity: the first read gives this filter its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !m_ownMesh)
                {
                    m_Mesh = Instantiate(m_Mesh);
                    m_ownMesh = true;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_ownMesh = true;
            }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isVisible
        {
            // True whenever the renderer is enabled on an active object; in Unity it is true only
            // while some camera sees the renderer.
            get { return m_Enabled && gameObject.activeInHierarchy; }
        }

        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }

        public Material material
        {
            // Returns the shared material itself, so changing it changes every renderer sharing
            // it; Unity's getter first gives this renderer its own copy.
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            // The array is a copy but holds the shared materials, where Unity gives this renderer
            // its own material instances.
            get { return sharedMaterials; }
            set { sharedMaterials = value; }
        }

        /// <summary>The world box of the mesh drawn (a point at the object where there is no mesh).</summary>
        public Bounds bounds
        {
            get
            {
                Mesh mesh = LocalMesh();
                Bounds local = mesh == null ? new Bounds() : mesh.bounds;
                return WorldBounds(transform, local);
            }
        }

        internal virtual Mesh LocalMesh()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            return filter == null ? null : filter.sharedMesh;
        }

        /// <summary>The axis-aligned world box around a local box's eight corners.</summary>
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            Bounds world = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                world.Encapsulate(t.TransformPoint(corner));
            }
            return world;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;
        [SerializeField] Transform[] m_Bones = new Transform[0];

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        public Transform[] bones
        {
            get { return (Transform[])m_Bones.Clone(); }
            set { m_Bones = (Transform[])value.Clone(); }
        }

        public Transform rootBone { get; set; }

        internal override Mesh LocalMesh()
        {
            return m_Mesh;
        }
    }

    /// <summary>Keeps whether it plays; emits nothing.</summary>
    public class ParticleSystem : Component
    {
        bool m_playing;

        public bool isPlaying
        {
            get { return m_playing; }
        }

        public bool isStopped
        {
            get { return !m_playing; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Family(withChildren))
                p.m_playing = true;
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem p in Family(withChildren))
                p.m_playing = false;
        }

        public void Clear()
        {
        }

        ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    /// <summary>A camera renders nothing, but projects between world, screen and viewport as Unity's does.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                {
                    if (c.CompareTag("MainCamera"))
                        return c;
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled)
                        list.Add(c);
                }
                list.Sort((a, b) => a.depth.CompareTo(b.depth));
                return list.ToArray();
            }
        }

        public static Camera current
        {
            get { return null; }
        }

        public float aspect
        {
            get { return pixelWidth / (float)pixelHeight; }
        }

        public int pixelWidth
        {
            // Only Screen and rect are used and targetTexture is ignored; Unity takes the render
            // texture's size when one is set.
            get { return (int)(Screen.width * rect.width); }
        }

        public int pixelHeight
        {
            get { return (int)(Screen.height * rect.height); }
        }

        public void Render()
        {
        }

        /// <summary>Half the height of the view at the given distance in front of the camera.</summary>
        float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            float nx = h == 0f ? 0f : local.x / (h * aspect);
            float ny = h == 0f ? 0f : local.y / h;
            return new Vector3((nx + 1f) * 0.5f * pixelWidth + rect.x * Screen.width, (ny + 1f) * 0.5f * pixelHeight + rect.y * Screen.height, local.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return ScreenToViewportPoint(s);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = (position.x - rect.x * Screen.width) / pixelWidth * 2f - 1f;
            float ny = (position.y - rect.y * Screen.height) / pixelHeight * 2f - 1f;
            float h = HalfHeight(position.z);
            Vector3 local = new Vector3(nx * h * aspect, ny * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(ViewportToScreenPoint(position));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth + rect.x * Screen.width, position.y * pixelHeight + rect.y * Screen.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3((position.x - rect.x * Screen.width) / pixelWidth, (position.y - rect.y * Screen.height) / pixelHeight, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : near - transform.position;
            return new Ray(near, direction);
        }
    }
}
