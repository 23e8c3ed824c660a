/*
 * Mesh effect that bends a text's glyph quads onto a circle of the given Radius. ModifyMesh treats
 * the vertex stream as groups of four per character and moves each quad as a rigid unit, so each
 * glyph keeps its shape.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 组件扩展之文本圆环
/// </summary>
public class GUICircleText : BaseMeshEffect
{
    /// <summary>
    /// 半径
    /// </summary>
    [Tooltip("半径")]
    public int Radius = 100;
    
    /// <summary>
    /// 间距
    /// </summary>
    [Tooltip("间距")]
    public float SpaceCoff = 1.0f;
    
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || Radius == 0)
        {
            return;
        }

        var vertex_Ori      = new UIVertex();
        var vertex_Ori1     = new UIVertex();
        var vertex_Ori2     = new UIVertex();
        var vertex_Ori3     = new UIVertex();

        // Vertices are taken four per glyph; a leftover group of fewer than four is left
        // untouched.
        for (int i = 0; i < vh.currentVertCount / 4; i++)
        {
            vh.PopulateUIVertex(ref vertex_Ori, i * 4 + 0);
            vh.PopulateUIVertex(ref vertex_Ori1, i * 4 + 1);
            vh.PopulateUIVertex(ref vertex_Ori2, i * 4 + 2);
            vh.PopulateUIVertex(ref vertex_Ori3, i * 4 + 3);

            var pos  = Vector3.Lerp(vertex_Ori.position, vertex_Ori2.position, 0.5f);
            var mtxT = Matrix4x4.TRS(pos * -1, Quaternion.identity, Vector3.one);
            // The glyph centre's x becomes an arc angle measured from the top. At x = 0 the glyph
            // sits at 90 degrees; with Radius 100 and SpaceCoff 1, x = 50 moves it 0.5 rad
            // clockwise.
            var rad  = (Mathf.PI / 2) - (pos.x * SpaceCoff / Radius);
            var arcPos = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * Radius;
            var rotation = Quaternion.Euler(0, 0, rad * 180f / Mathf.PI - 90);
            var mtxR = Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);
            // Matrices apply right to left: move the glyph centre (midpoint of corners 0 and 2) to
            // the origin, turn it tangent to the circle, then place it on the arc.
            var mtx  = Matrix4x4.TRS(arcPos, Quaternion.identity, Vector3.one) * mtxR * mtxT;

            vertex_Ori.position  = mtx.MultiplyPoint(vertex_Ori.position);
            vertex_Ori1.position = mtx.MultiplyPoint(vertex_Ori1.position);
            vertex_Ori2.position = mtx.MultiplyPoint(vertex_Ori2.position);
            vertex_Ori3.position = mtx.MultiplyPoint(vertex_Ori3.position);
            
            // Shifting down by Radius puts the top of the circle on the original line, and adding
            // pos.y restores the glyph's own vertical offset.
            vertex_Ori.position.y  = vertex_Ori.position.y - Radius + pos.y;
            vertex_Ori1.position.y = vertex_Ori1.position.y - Radius + pos.y;
            vertex_Ori2.position.y = vertex_Ori2.position.y - Radius + pos.y;
            vertex_Ori3.position.y = vertex_Ori3.position.y - Radius + pos.y;

            vh.SetUIVertex(vertex_Ori, i * 4 + 0);
            vh.SetUIVertex(vertex_Ori1, i * 4 + 1);
            vh.SetUIVertex(vertex_Ori2, i * 4 + 2);
            vh.SetUIVertex(vertex_Ori3, i * 4 + 3);
        }
    }
}
