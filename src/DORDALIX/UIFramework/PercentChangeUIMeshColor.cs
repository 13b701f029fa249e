/*
 * A mesh effect that recolours part of a UGUI graphic's first quad, for progress-bar fills.
 * Setting Color or Percent marks the vertices dirty so that ModifyMesh runs again. ModifyMesh only
 * rebuilds the mesh for RightToLeft. Any other direction, a zero percent or an empty mesh leaves
 * the mesh as it is.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORDALIX.UIFramework
{
    /// <summary>
    /// 根据比例改变UIMesh颜色，用于UGUI的进度条
    /// </summary>
    public class PercentChangeUIMeshColor : BaseMeshEffect
    {
        [SerializeField]
        private Color color;
        public Color Color
        {
            get => color;
            set 
            {
                // Only a real change marks the vertices dirty, which triggers the graphic rebuild
                // that calls ModifyMesh.
                if (color == value)
                    return;
                color = value;
                graphic.SetVerticesDirty();
            }
        }

        [SerializeField, Range(0, 1)]
        private float percent;
        public float Percent
        {
            get => percent;
            set
            {
                // The approximate comparison skips rebuilds for tiny float differences. The Range
                // attribute limits only Inspector input, and ModifyMesh treats values of 0 or less
                // as none and 1 or more as full.
                if (Mathf.Approximately(percent, value))
                    return;
                percent = value; 
                graphic.SetVerticesDirty();
            }
        }

        /// <summary>
        /// ModifyMesh handles only RightToLeft.
        /// </summary>
        [SerializeField]
        private Slider.Direction direction;
        public override void ModifyMesh(VertexHelper verts)
        {
            // Zero or negative percent keeps the original mesh with no tinted part.
            if (percent <= 0)
                return;
            if (verts.currentVertCount == 0)
                return;

            switch (direction)
            {
                case Slider.Direction.RightToLeft:
                    {
                        // Below 1 the quad is split at 1 - percent along the axis from the 0–1
                        // edge to the 2–3 edge. With percent 0.3, the first 70% from the 0–1 edge
                        // keeps its colours and the last 30% up to the 2–3 edge is tinted.
                        if (percent < 1)
                        {
                            //变换顶点，保留比例部分，过滤剩余的部分
                            UIVertex[] cutVerts = new UIVertex[2 * 4];
                            for (int i = 0; i < cutVerts.Length; i++)
                            {
                                cutVerts[i] = new UIVertex();
                            }

                            verts.PopulateUIVertex(ref cutVerts[0], 0);
                            verts.PopulateUIVertex(ref cutVerts[1], 1);
                            verts.PopulateUIVertex(ref cutVerts[2], 2);
                            verts.PopulateUIVertex(ref cutVerts[3], 3);
                            // Moving vertex 2 toward 1 and vertex 3 toward 0 by percent shortens
                            // the plain quad. uv0 moves with the positions, so the texture is
                            // cropped rather than squeezed.
                            cutVerts[2].position = Vector3.Lerp(cutVerts[2].position, cutVerts[1].position, percent);
                            cutVerts[2].uv0 = Vector2.Lerp(cutVerts[2].uv0, cutVerts[1].uv0, percent);
                            cutVerts[3].position = Vector3.Lerp(cutVerts[3].position, cutVerts[0].position, percent);
                            cutVerts[3].uv0 = Vector2.Lerp(cutVerts[3].uv0, cutVerts[0].uv0, percent);

                            verts.PopulateUIVertex(ref cutVerts[4], 0);
                            verts.PopulateUIVertex(ref cutVerts[5], 1);
                            verts.PopulateUIVertex(ref cutVerts[6], 2);
                            verts.PopulateUIVertex(ref cutVerts[7], 3);
                            // The tinted quad starts from copies of the same four vertices.
                            // Vertices 4 and 5 slide toward 7 and 6 by 1 - percent to meet the
                            // plain quad's cut edge, and all four take the colour.
                            cutVerts[4].position = Vector3.Lerp(cutVerts[4].position, cutVerts[7].position, 1 - percent);
                            cutVerts[4].uv0 = Vector2.Lerp(cutVerts[4].uv0, cutVerts[7].uv0, 1 - percent);
                            cutVerts[4].color = color;
                            cutVerts[5].position = Vector3.Lerp(cutVerts[5].position, cutVerts[6].position, 1 - percent);
                            cutVerts[5].uv0 = Vector2.Lerp(cutVerts[5].uv0, cutVerts[6].uv0, 1 - percent);
                            cutVerts[5].color = color;
                            cutVerts[6].color = color;
                            cutVerts[7].color = color;

                            // Clear drops the original vertices and indices, including any beyond
                            // the first four.
                            verts.Clear();
                            for (int i = 0; i < cutVerts.Length; i++)
                            {
                                verts.AddVert(cutVerts[i]);
                            }

                            // Each quad is drawn as two triangles over its own four vertices: 0–3
                            // for the plain part and 4–7 for the tinted part.
                            verts.AddTriangle(0, 1, 2);
                            verts.AddTriangle(2, 3, 0);

                            verts.AddTriangle(4, 5, 6);
                            verts.AddTriangle(6, 7, 4);
                        }
                        else
                        {
                            //变换顶点
                            UIVertex[] drawVerts = new UIVertex[4];

                            // At 1 or more the whole first quad is tinted with no cut.
                            verts.PopulateUIVertex(ref drawVerts[0], 0);
                            verts.PopulateUIVertex(ref drawVerts[1], 1);
                            verts.PopulateUIVertex(ref drawVerts[2], 2);
                            verts.PopulateUIVertex(ref drawVerts[3], 3);
                            drawVerts[0].color = color;
                            drawVerts[1].color = color;
                            drawVerts[2].color = color;
                            drawVerts[3].color = color;

                            verts.Clear();
                            for (int i = 0; i < drawVerts.Length; i++)
                            {
                                verts.AddVert(drawVerts[i]);
                            }

                            verts.AddTriangle(0, 1, 2);
                            verts.AddTriangle(2, 3, 0);
                        }
                    }
                    break;
                default:
                    // Other directions return without touching the mesh.
                    return;
            }
        }
    }
}
