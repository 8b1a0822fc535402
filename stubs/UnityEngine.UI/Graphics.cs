// Stand-in for Unity's UnityEngine.UI graphics (Graphic, Image, RawImage, VertexHelper): meshes are built into a VertexHelper the host reads, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> mVertices = new List<UIVertex>();
        private readonly List<int> mIndices = new List<int>();

        public IReadOnlyList<UIVertex> Vertices { get { return mVertices; } }
        public IReadOnlyList<int> Indices { get { return mIndices; } }

        public void Clear()
        {
            mVertices.Clear();
            mIndices.Clear();
        }

        /// <summary>As Unity: the vertices, and the triangle indices taken as they are.</summary>
        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            mVertices.AddRange(verts);
            mIndices.AddRange(indices);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material sDefaultMaterial;
        private static readonly Vector3[] sCorners = new Vector3[4];
        private static readonly Vector2[] sUvs = { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };

        [SerializeField]
        protected Material m_Material;
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private bool m_RaycastTarget = true;

        private readonly VertexHelper mMesh = new VertexHelper();
        private bool mDirty = true;

        protected bool useLegacyMeshGeneration { get; set; }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                m_Color = value;
                SetAllDirty();
            }
        }

        /// <summary>
        /// Built from the UI/Default shader on first use and shared after that. Unity's takes the
        /// canvas default material instead.
        /// </summary>
        public virtual Material defaultMaterial
        {
            get
            {
                if (sDefaultMaterial == null)
                {
                    sDefaultMaterial = new Material(Shader.Find("UI/Default"));
                }
                return sDefaultMaterial;
            }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                m_Material = value;
                SetAllDirty();
            }
        }

        /// <summary>
        /// Null here, where Unity's Graphic gives a white texture.
        /// </summary>
        public virtual Texture mainTexture
        {
            get { return null; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        /// <summary>The nearest Canvas up the parents.</summary>
        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>The mesh as last built; rebuilt first when something marked the graphic dirty.</summary>
        public VertexHelper Mesh
        {
            get
            {
                if (mDirty)
                {
                    Rebuild();
                }
                return mMesh;
            }
        }

        /// <summary>What UpdateMaterial last handed to the renderer.</summary>
        public Material RenderedMaterial { get; private set; }
        public Texture RenderedTexture { get; private set; }

        /// <summary>
        /// Only sets the flag, and the mesh is rebuilt when Mesh is next read. Unity queues the
        /// graphic for the canvas update instead.
        /// </summary>
        public virtual void SetAllDirty()
        {
            mDirty = true;
        }

        /// <summary>Unity's canvas update: the material, then the mesh from OnPopulateMesh.</summary>
        public void Rebuild()
        {
            mDirty = false;
            UpdateMaterial();
            mMesh.Clear();
            OnPopulateMesh(mMesh);
        }

        protected virtual void UpdateMaterial()
        {
            RenderedMaterial = material;
            RenderedTexture = mainTexture;
        }

        /// <summary>One quad over the rect in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            rectTransform.GetLocalCorners(sCorners);
            var quad = new List<UIVertex>(4);
            for (var i = 0; i < 4; i++)
            {
                quad.Add(new UIVertex { position = sCorners[i], color = color, uv0 = sUvs[i] });
            }
            vh.Clear();
            vh.AddUIVertexStream(quad, new List<int> { 0, 1, 2, 2, 3, 0 });
        }

        protected override void OnEnable()
        {
            SetAllDirty();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            SetAllDirty();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>
    /// Keeps Graphic's single quad with full-texture UVs. So every type draws as Simple and the
    /// sprite's rect in its texture is not used, unlike Unity.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Type m_Type;
        private Sprite mOverrideSprite;

        protected Image()
        {
        }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                m_Sprite = value;
                SetAllDirty();
            }
        }

        /// <summary>Only the override itself: null unless one was set.</summary>
        public Sprite overrideSprite
        {
            get { return mOverrideSprite; }
            set
            {
                mOverrideSprite = value;
                SetAllDirty();
            }
        }

        public Type type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                SetAllDirty();
            }
        }

        /// <summary>
        /// Null without a sprite. Unity's Image falls back to the material's texture or a white
        /// one.
        /// </summary>
        public override Texture mainTexture
        {
            get
            {
                var active = overrideSprite != null ? overrideSprite : sprite;
                return active == null ? null : active.texture;
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;

        protected RawImage()
        {
        }

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                m_Texture = value;
                SetAllDirty();
            }
        }

        public override Texture mainTexture
        {
            get { return m_Texture; }
        }
    }
}
