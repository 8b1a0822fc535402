/*
 * Image subclass whose default material comes from UIMaterialUtility, chosen by three serialized
 * switches (alpha split, mask, auto ETC1), with FastStand used when there is no active sprite. A
 * material assigned explicitly takes precedence over that choice. Each switch setter marks the
 * graphic dirty only on an actual change, so material and mesh get rebuilt. With polygon mode on,
 * a Simple image with an override sprite gets a mesh that follows the sprite's outline; every
 * other case goes to the base Image generator.
 */
namespace Blaze.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;



    public class FastImage : Image
    {
        /// <summary>
        /// With these defaults (polygon and mask off, alpha split and auto ETC1 on), a fresh
        /// component with a sprite resolves to FastStand_AlphaSplit_AutoETC1.
        /// </summary>
        [SerializeField]
        bool mIsPolygonEnabled = false;
        [SerializeField]
        bool mIsMaskEnabled = false;
        [SerializeField]
        bool mIsAlphaSplitEnabled = true;
        [SerializeField]
        bool mIsAutoETC1Enabled = true;

        /// <summary>
        /// Shared scratch buffer for all instances, refilled by GetLocalCorners on every polygon
        /// build.
        /// </summary>
        static Vector3[] fourCorners = new Vector3[4];
        static UIVertex vertice;

        protected FastImage()
            : base()
        {
            this.useLegacyMeshGeneration = false;
        }

        public override Material defaultMaterial
        {
            get
            {
                // The checks run in order: no sprite, then alpha split, then mask, then auto ETC1.
                // Example: alpha split off with mask on gives Stand. Auto ETC1 is consulted only
                // when alpha split is on.
                if (ActiveSprite == null)
                    return UIMaterialUtility.FastStand;

                if (IsAlphaSplitEnabled)
                {
                    if (IsMaskEnabled)
                    {
                        if (IsAutoETC1Enabled)
                            return UIMaterialUtility.Stand_AplhaSplit_AutoETC1;

                        return UIMaterialUtility.Stand_AlphaSplit;
                    }

                    if (IsAutoETC1Enabled)
                        return UIMaterialUtility.FastStand_AlphaSplit_AutoETC1;

                    return UIMaterialUtility.FastStand_AlphaSplit;
                }

                if (IsMaskEnabled)
                    return UIMaterialUtility.Stand;

                return UIMaterialUtility.FastStand;
            }
        }

        public override Material material
        {
            get
            {
                // m_Material is the base Image's assigned material; while it is null, the
                // switch-driven defaultMaterial is used.
                if (m_Material != null)
                    return m_Material;

                return defaultMaterial;
            }

            set
            {
                base.material = value;
            }
        }

        public bool IsAlphaSplitEnabled
        {
            get
            {
                return mIsAlphaSplitEnabled;
            }
            set
            {
                if (mIsAlphaSplitEnabled == value)
                    return;

                // Only a real change reaches SetAllDirty, which requests layout, vertex and
                // material rebuilds; assigning the same value again does nothing.
                mIsAlphaSplitEnabled = value;
                SetAllDirty();
            }
        }

        public bool IsAutoETC1Enabled
        {
            get
            {
                return mIsAutoETC1Enabled;
            }
            set
            {
                if (mIsAutoETC1Enabled == value)
                    return;

                mIsAutoETC1Enabled = value;
                SetAllDirty();
            }
        }

        public bool IsMaskEnabled
        {
            get
            {
                return mIsMaskEnabled;
            }
            set
            {
                if (mIsMaskEnabled == value)
                    return;

                mIsMaskEnabled = value;
                SetAllDirty();
            }
        }

        public bool IsPolygonEnabled
        {
            get
            {
                return mIsPolygonEnabled;
            }
            set
            {
                if (mIsPolygonEnabled == value)
                    return;

                mIsPolygonEnabled = value;
                SetAllDirty();
            }
        }

        protected Sprite ActiveSprite
        {
            get
            {
                if (overrideSprite == null)
                    return sprite;

                return overrideSprite;
            }
        }

        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // A fully transparent colour emits an empty mesh. A simple polygon sprite gets its own
            // vertices; in every other case the base Image generator builds it.
            if (this.color.a == 0)
            {
                toFill.Clear();
                return;
            }

            if (overrideSprite == null)
            {
                base.OnPopulateMesh(toFill);
                return;
            }

            // Polygon mode is off by default, so the base quad path is the usual one.
            if (!mIsPolygonEnabled)
            {
                base.OnPopulateMesh(toFill);
                return;
            }

            // Only Simple uses the sprite outline; Sliced, Tiled and Filled are left to the base
            // generator.
            switch (type)
            {
                case Type.Simple:
                    GenerateSimpleSprite(toFill);
                    break;
                case Type.Sliced:
                case Type.Tiled:
                case Type.Filled:
                    base.OnPopulateMesh(toFill);
                    return;
            }
        }


        #region Sprite
        void GenerateSimpleSprite(VertexHelper vh)
        {
            rectTransform.GetLocalCorners(fourCorners);

            int len = overrideSprite.vertices.Length;

            var vertices = new List<UIVertex>(len);
            var center = (Vector2)overrideSprite.bounds.center;
            // The reciprocal bounds size maps each sprite vertex into 0..1 across the bounds, with
            // the centre at 0.5. Example: centre (0,0), size (4,2) and vertex (-2,0.5) give x =
            // -2*0.25+0.5 = 0 and y = 0.5*0.5+0.5 = 0.75, which is the rect's left edge, three
            // quarters of the way up.
            var size = new Vector2(1f / overrideSprite.bounds.size.x, 1f / overrideSprite.bounds.size.y);
            for (int i = 0; i < len; i++)
            {
                float x = (overrideSprite.vertices[i].x - center.x) * size.x + 0.5f;
                float y = (overrideSprite.vertices[i].y - center.y) * size.y + 0.5f;
                vertice.position = new Vector2(Mathf.Lerp(fourCorners[0].x, fourCorners[2].x, x),
                                                            Mathf.Lerp(fourCorners[0].y, fourCorners[2].y, y));
                vertice.color = color;
                // UVs are taken per vertex from the sprite, so sampling matches the sprite's
                // texture region.
                vertice.uv0 = overrideSprite.uv[i];
                vertices.Add(vertice);
            }

            len = overrideSprite.triangles.Length;
            var triangles = new List<int>(len);
            for (int i = 0; i < len; ++i)
            {
                triangles.Add(overrideSprite.triangles[i]);
            }
            // Clearing first makes the polygon replace whatever the helper already held.
            vh.Clear();
            vh.AddUIVertexStream(vertices, triangles);
        }
        #endregion
    }
}
