using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Gamestrap
{
    /// <summary>
    /// Tints a UI graphic's vertices between the top and bottom colours.
    /// </summary>
    [AddComponentMenu("UI/Gamestrap UI/Gradient")]
    public class GradientEffect : BaseMeshEffect
    {
        public Color top = Color.white;
        public Color bottom = Color.white;

        /**
        * Modifies the specified mesh according to the effect.
        */
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            // Works on the triangle stream, three vertices per triangle.
            var vertexList = new List<UIVertex>();
            vh.GetUIVertexStream(vertexList);

            ModifyVertices(vertexList);

            // Cleared and rebuilt from the modified list, so the vertex count stays the same.
            vh.Clear();
            vh.AddUIVertexTriangleStream(vertexList);
        }

        /**
        * Modifies the list of vertices that concern the mesh in the graphical user interface. If the element itself is not active, the modification will not be performed.
        */
        public void ModifyVertices(List<UIVertex> vertexList)
        {
            if (!IsActive())
                return;

            // Meshes with fewer than 4 vertices are left unchanged.
            if (vertexList.Count < 4)
                return;

            // One quad as two triangles: vertices 0, 4 and 5 take bottom, and 1, 2 and 3 take top.
            // The colours replace the vertex colour rather than multiply it.
            if (vertexList.Count == 6)
            {
                SetVertexColor(vertexList, 0, bottom);
                SetVertexColor(vertexList, 1, top);
                SetVertexColor(vertexList, 2, top);
                SetVertexColor(vertexList, 3, top);
                SetVertexColor(vertexList, 4, bottom);
                SetVertexColor(vertexList, 5, bottom);
            }
            else
            {
                // Assumes the first vertex is the highest and the last is the lowest.
                float B = vertexList[vertexList.Count - 1].position.y;
                float T = vertexList[0].position.y;
                float H = T - B;

                for (int i = 0; i < vertexList.Count; ++i)
                {
                    var vertex = vertexList[i];
                    // Multiplies with the existing vertex colour, unlike the six-vertex case.
                    vertex.color = vertex.color * Color.Lerp(bottom, top, (vertex.position.y - B) / H);
                    vertexList[i] = vertex;
                }
            }
        }

        /**
        * Modifies the indicated vertex with the following color. 
        */
        void SetVertexColor(List<UIVertex> vertexList, int index, Color color)
        {
            var vertex = vertexList[index];
            vertex.color = color;
            vertexList[index] = vertex;
        }
    }
}
