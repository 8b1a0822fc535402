// Stand-in for Unity's engine (UnityEngine): materials, textures, cameras and renderers; no drawing, calls are recorded.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> mShaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> mIds = new Dictionary<string, int>();

        private Shader(string name)
        {
            this.name = name;
        }

        /// <summary>The one shader of that name; null for an empty name.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            Shader shader;
            // Any non-empty name gets a shader here, made on first use, whereas Unity returns null
            // for a shader it cannot find.
            if (!mShaders.TryGetValue(name, out shader) || !shader)
            {
                mShaders[name] = shader = new Shader(name);
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!mIds.TryGetValue(name, out id))
            {
                mIds[name] = id = mIds.Count + 1;
            }
            return id;
        }
    }

    /// <summary>A store of named properties and keywords; nothing is drawn.</summary>
    public class Material : Object
    {
        private Dictionary<int, object> mProperties = new Dictionary<int, object>();
        private HashSet<string> mKeywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get; set; }

        public void EnableKeyword(string keyword)
        {
            mKeywords.Add(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return mKeywords.Contains(keyword);
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            mProperties = source.mProperties.ToDictionary(p => p.Key, p => p.Value is Matrix4x4[] m ? m.Clone() : p.Value);
            mKeywords = new HashSet<string>(source.mKeywords);
            mainTexture = source.mainTexture;
        }

        public void SetColor(string name, Color value) { mProperties[Shader.PropertyToID(name)] = value; }
        public Color GetColor(string name) { return get<Color>(Shader.PropertyToID(name)); }
        public void SetVector(string name, Vector4 value) { mProperties[Shader.PropertyToID(name)] = value; }
        public Vector4 GetVector(string name) { return get<Vector4>(Shader.PropertyToID(name)); }
        public void SetMatrixArray(int id, Matrix4x4[] values) { mProperties[id] = values.Clone(); }
        public Matrix4x4[] GetMatrixArray(int id) { return get<Matrix4x4[]>(id); }

        private T get<T>(int id)
        {
            object value;
            return mProperties.TryGetValue(id, out value) && value is T t ? t : default(T);
        }
    }

    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public class Texture : Object
    {
        private int mWidth;
        private int mHeight;

        protected Texture(int width, int height)
        {
            mWidth = width;
            mHeight = height;
        }

        public virtual int width { get { return mWidth; } set { mWidth = value; } }
        public virtual int height { get { return mHeight; } set { mHeight = value; } }
        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
            : base(width, height)
        {
        }
    }

    public class RenderTexture : Texture
    {
        private bool mCreated;

        public RenderTexture(int width, int height, int depth)
            : base(width, height)
        {
            this.depth = depth;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            EngineHost.Record("RenderTexture.GetTemporary " + width + "x" + height);
            // A new texture every time, already marked created, where Unity hands out textures
            // from a pool of temporaries.
            return new RenderTexture(width, height, depthBuffer) { mCreated = true };
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            EngineHost.Record("RenderTexture.ReleaseTemporary " + temp.width + "x" + temp.height);
            temp.mCreated = false;
        }

        public bool IsCreated()
        {
            return mCreated;
        }

        public void DiscardContents()
        {
            EngineHost.Record("RenderTexture.DiscardContents");
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            // Only recorded: no pixels are copied, unlike Unity, which renders the source into
            // dest.
            EngineHost.Record("Graphics.Blit");
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            EngineHost.Record("Graphics.Blit " + (mat.shader == null ? "" : mat.shader.name));
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField]
        private float m_Depth;

        public float depth { get { return m_Depth; } set { m_Depth = value; } }

        public RenderTexture targetTexture { get; set; }

        /// <summary>Enabled cameras on active objects.</summary>
        public static Camera[] allCameras
        {
            get { return EngineHost.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components).OfType<Camera>().Where(c => c.enabled).ToArray(); }
        }

        public void Render()
        {
            // Only recorded: nothing is drawn, where Unity renders the camera's view.
            EngineHost.Record("Camera.Render " + name);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        /// <summary>The topmost Canvas up the parents, this one when none is above.</summary>
        public Canvas rootCanvas
        {
            get
            {
                var root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    root = t.gameObject.GetComponent<Canvas>() ?? root;
                }
                return root;
            }
        }
    }

    public class MeshRenderer : Component
    {
        [SerializeField]
        private Material m_Material;
        [SerializeField]
        private Bounds m_Bounds;

        /// <summary>
        /// Gives the same material as sharedMaterial, while Unity's material getter makes and
        /// returns a copy for this renderer.
        /// </summary>
        public Material material { get { return m_Material; } set { m_Material = value; } }

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }

        /// <summary>Set by the host, since nothing here has a mesh.</summary>
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }
    }

    /// <summary>Made by the host: new Sprite() and its settable geometry.</summary>
    public class Sprite : Object
    {
        public Vector2[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public ushort[] triangles { get; set; }
        public Bounds bounds { get; set; }
        public Texture2D texture { get; set; }
        public Texture2D associatedAlphaSplitTexture { get; set; }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    /// <summary>Shows the picture that EngineHost.PutPicture put before the device's camera.</summary>
    public class WebCamTexture : Texture
    {
        private readonly string mDevice;

        public WebCamTexture(string deviceName)
            : base(16, 16)
        {
            mDevice = deviceName;
        }

        public static WebCamDevice[] devices
        {
            get { return EngineHost.Pictures.Keys.Select(k => new WebCamDevice { name = k }).ToArray(); }
        }

        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Fixed at 0 and false here, where Unity reports the device's rotation and mirroring.
        /// </summary>
        public int videoRotationAngle { get { return 0; } }
        public bool videoVerticallyMirrored { get { return false; } }
        public bool didUpdateThisFrame { get { return isPlaying && picture != null; } }
        public override int width { get { return picture == null ? base.width : picture.Width; } }
        public override int height { get { return picture == null ? base.height : picture.Height; } }

        private EngineHost.Picture picture
        {
            get
            {
                EngineHost.Picture p;
                return mDevice != null && EngineHost.Pictures.TryGetValue(mDevice, out p) ? p : null;
            }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public Color32[] GetPixels32()
        {
            var p = picture;
            return p == null ? new Color32[width * height] : (Color32[])p.Pixels.Clone();
        }
    }

    public class Animator : Behaviour
    {
        public void Update(float deltaTime)
        {
            // Only recorded: no animation is evaluated, unlike Unity.
            EngineHost.Record("Animator.Update " + deltaTime.ToString(CultureInfo.InvariantCulture));
        }
    }

    public class AnimationState
    {
        public string name { get; internal set; }
    }

    /// <summary>Holds its states by clip name; the host adds clips by name.</summary>
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return mStates.TryGetValue(name, out state) ? state : null;
            }
        }

        public AnimationState AddClip(string name)
        {
            return mStates[name] = new AnimationState { name = name };
        }
    }
}
