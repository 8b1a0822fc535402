/*
 * Image subclass that, when polygon mode is on and the image is Simple with an override sprite,
 * builds its mesh from the sprite's own vertices and triangles instead of the base quad. The
 * material property chooses between two assigned materials, depending on whether the active sprite
 * has an alpha split texture. Static scratch buffers are shared by every instance during mesh
 * building, and toggling IsPolygonEnabled marks the graphic dirty so OnPopulateMesh runs again.
 */
namespace Blaze.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;

    public class FXImage : Image
    {
        /// <summary>
        /// The material getter returns this whenever the active sprite carries an associated alpha
        /// split texture, and returns Material otherwise.
        /// </summary>
        public Material ETC1Material;
        public Material Material;

        /// <summary>
        /// Shared across all instances and overwritten by GetLocalCorners on each polygon build;
        /// index 0 is the bottom-left corner and index 2 the top-right.
        /// </summary>
        static readonly Vector3[] mFourCorners = new Vector3[4];
        /// <summary>
        /// UIVertex is a struct, so each Add stores a copy and later writes do not change vertices
        /// already added.
        /// </summary>
        static UIVertex mVertice;

        bool mIsPolygonEnabled = true;

        protected FXImage()
            : base()
        {
            this.useLegacyMeshGeneration = false;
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

        public override Material material
        {
            get
            {
                // Assignments through the setter go to the base Image; this getter reads only the
                // two fields above.
                if (ActiveSprite && ActiveSprite.associatedAlphaSplitTexture != null)
                    return ETC1Material;

                return Material;
            }
            set
            {
                base.material = value;
            }
        }

        public override bool raycastTarget
        {
            get
            {
                // Always false, so this graphic never reports itself as a raycast target.
                return false;
            }
        }

        Sprite ActiveSprite
        {
            get
            {
                if (overrideSprite == null)
                    return sprite;

                return overrideSprite;
            }
        }


        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // Zero alpha yields an empty mesh rather than an invisible one.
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

            if (!mIsPolygonEnabled)
            {
                base.OnPopulateMesh(toFill);
                return;
            }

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
            rectTransform.GetLocalCorners(mFourCorners);

            int len = overrideSprite.vertices.Length;

            var vertices = new List<UIVertex>(len);
            var center = (Vector2)overrideSprite.bounds.center;
            // Each sprite vertex is normalised to 0..1 within the sprite bounds and then lerped
            // across the rect. Example: bounds centre (0,0), size (2,4) and vertex (1,-2) give x =
            // 1*0.5+0.5 = 1 and y = -2*0.25+0.5 = 0, which lands on the rect's right edge at its
            // bottom.
            var size = new Vector2(1f / overrideSprite.bounds.size.x, 1f / overrideSprite.bounds.size.y);
            for (int i = 0; i < len; i++)
            {
                float x = (overrideSprite.vertices[i].x - center.x) * size.x + 0.5f;
                float y = (overrideSprite.vertices[i].y - center.y) * size.y + 0.5f;
                mVertice.position = new Vector2(Mathf.Lerp(mFourCorners[0].x, mFourCorners[2].x, x),
                                                            Mathf.Lerp(mFourCorners[0].y, mFourCorners[2].y, y));
                mVertice.color = color;
                mVertice.uv0 = overrideSprite.uv[i];
                vertices.Add(mVertice);
            }

            // Indices are copied unchanged, because the vertex list keeps the sprite's vertex
            // order.
            len = overrideSprite.triangles.Length;
            var triangles = new List<int>(len);
            for (int i = 0; i < len; ++i)
            {
                triangles.Add(overrideSprite.triangles[i]);
            }
            vh.Clear();
            vh.AddUIVertexStream(vertices, triangles);
        }
        #endregion
    }
}
