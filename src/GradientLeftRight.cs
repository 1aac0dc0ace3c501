/*
 * Recolors a UI graphic's mesh with a horizontal two-color blend. ModifyMesh first scans the
 * vertex stream for the leftmost and rightmost x. It then colors each vertex by where it falls
 * across that width, from leftColor at the left edge to rightColor at the right edge.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
//----------------------------------------------------
// Name: Horizontal Gradient
// Aim: Create a gradient effect.
//-------------------------------------------------------
public class GradientLeftRight : BaseMeshEffect
{
    public Color32 leftColor = Color.white;
    public Color32 rightColor = Color.black;

    public override void ModifyMesh(VertexHelper helper)
    {
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }

        List<UIVertex> vertices = new List<UIVertex>();
        helper.GetUIVertexStream(vertices);

        float leftX = vertices[0].position.x;
        float rightX = vertices[0].position.x;
        for (int i = 1; i < vertices.Count; i++)
        {
            float x = vertices[i].position.x;
            if (x > rightX)
            {
                rightX = x;
            }
            else if (x < leftX)
            {
                leftX = x;
            }
        }

        // The width between the extreme vertices is the divisor that turns each x position into a
        // 0..1 blend factor.
        var width = rightX - leftX;
        UIVertex vertex = new UIVertex();
        for (int i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref vertex, i);
            // For example, with leftX -20, rightX 80 and a vertex at x 30, t is 0.5, giving an
            // even mix of leftColor and rightColor.
            vertex.color = Color32.Lerp(leftColor, rightColor, (vertex.position.x - leftX) / width);
            helper.SetUIVertex(vertex, i);
        }
    }
}
