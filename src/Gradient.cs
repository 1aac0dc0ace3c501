/*
 * Recolors a UI graphic's mesh with a vertical two-color blend. ModifyMesh first scans the vertex
 * stream for the lowest and highest y. It then colors each vertex by where its height falls in
 * that span, from bottomColor at the lowest point to topColor at the highest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
//----------------------------------------------------
// Name: Vertical Gradient
// Aim: Create a gradient effect.
//-------------------------------------------------------
public class Gradient : BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper helper)
    {
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }

        List<UIVertex> vertices = new List<UIVertex>();
        helper.GetUIVertexStream(vertices);

        float bottomY = vertices[0].position.y;
        float topY = vertices[0].position.y;
        for (int i = 1; i < vertices.Count; i++)
        {
            float y = vertices[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        // The span between the lowest and highest vertex is the divisor that turns each vertex
        // height into a 0..1 blend factor.
        var height = topY - bottomY;
        UIVertex vertex = new UIVertex();
        for (int i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref vertex, i);
            // The blend factor is the vertex's share of the height. For example, with bottomY 0,
            // topY 50 and a vertex at y 10, t is 0.2, so the color lies one fifth of the way from
            // bottomColor to topColor.
            vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / height);
            helper.SetUIVertex(vertex, i);
        }
    }
}
