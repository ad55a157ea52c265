using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Draws a polyline as a maskable UI graphic. Points in 0 to 1 coordinates are scaled to the
/// RectTransform's rect. Each segment becomes a quad lineThickness wide, rotated to the segment's
/// angle, and each joint gets an extra quad that bridges one segment's end to the next one's start.
/// Update marks the vertices dirty every frame, so OnPopulateMesh rebuilds the mesh each frame. It
/// gets a flat vertex list from _OnFillVBO and passes it to the VertexHelper four vertices at a
/// time.
/// </summary>
public class LineRendererUI : MaskableGraphic {
    public float lineThickness = 2;
    public  bool  useMargins;
    public  Vector2 margin;
    public Vector2[] points;

    private void Update()
    {
        SetVerticesDirty();
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        List<UIVertex> realVBO = new List<UIVertex>();
        _OnFillVBO(realVBO);
        vh.Clear();
        UIVertex[] quad = new UIVertex[4];
        // _OnFillVBO adds vertices only in groups of four, so stepping by four never copies past
        // the end of the list.
        for (int vp = 0; vp < realVBO.Count; vp = vp + 4)
        {
            realVBO.CopyTo(vp, quad, 0, 4);
            vh.AddUIVertexQuad(quad);

        }
    }

    private void _OnFillVBO(List<UIVertex> vbo)
    {
        // Fewer than two points can't form a segment, so the points field itself is replaced with
        // a diagonal from the bottom-left corner to the top-right.
        if (points == null || points.Length < 2)
        {
            points = new[] {new Vector2(0, 0), new Vector2(1, 1)};
        }
        float width = rectTransform.rect.width;
        float height = rectTransform.rect.height;    

        // These are the rect's left and bottom edges relative to its pivot: pivot 0.5 on width 200
        // gives -100, so x 0 maps to -100 and x 1 maps to +100.
        float pivotX = (-rectTransform.pivot.x * (rectTransform.rect.width));
        float pivotY = (-rectTransform.pivot.y * (rectTransform.rect.height));

        // Margins shrink the area by the whole margin and shift it by half, which insets half on
        // each side: width 200 with margin.x 20 spans -90 to 90.
        if(useMargins)
        {
            width -= margin.x;
            height -= margin.y;
            pivotX += (margin.x / 2f);
            pivotY += (margin.y / 2f);
        }

        vbo.Clear();
        var prevV1 = Vector2.zero;
        var prevV2 = Vector2.zero;

        for (int i = 1; i < points.Length; i++)
        {
            Vector2 prev = points[i-1];
            Vector2 cur = points[i];
            prev = new Vector2(prev.x * width + pivotX, prev.y * height + pivotY);
            cur = new Vector2(cur.x * width + pivotX, cur.y * height + pivotY);

            // The angle is converted to degrees because Quaternion.Euler expects degrees.
            float angle = Mathf.Atan2(cur.y - prev.y, cur.x - prev.x) * 180 / Mathf.PI;

            // Each end starts as a vertical edge lineThickness long. Rotating it about its
            // endpoint by the segment angle turns it perpendicular to the segment.
            var v1 = prev + new Vector2(0, -lineThickness / 2);
            var v2 = prev + new Vector2(0, +lineThickness / 2);
            var v3 = cur + new Vector2(0, +lineThickness / 2);
            var v4 = cur + new Vector2(0, -lineThickness / 2);

            v1 = RotatePointAroundPivot(v1, prev, new Vector3(0, 0, angle));
            v2 = RotatePointAroundPivot(v2, prev, new Vector3(0, 0, angle));
            v3 = RotatePointAroundPivot(v3, cur, new Vector3(0, 0, angle));                  
            v4 = RotatePointAroundPivot(v4, cur, new Vector3(0, 0, angle));

            // From the second segment on, a quad joins the previous segment's end corners to this
            // segment's start corners, filling the gap at the joint.
            if (i > 1)
            {
                SetVbo(vbo, new Vector2[] {prevV1, prevV2, v1, v2});
            }
            SetVbo(vbo, new[] {v1, v2, v3, v4});

            prevV1 = v3;
            prevV2 = v4;
            

        }
    }

    protected void SetVbo(List<UIVertex> vbo, Vector2[] vertices)
    {
        for (int i = 0; i < vertices.Length; i++)
        {
            var vert = UIVertex.simpleVert;
            // Every vertex takes the graphic's color. Other fields keep the UIVertex.simpleVert
            // defaults.
            vert.color = color;
            vert.position = vertices[i];
            vbo.Add(vert);
        }
    }

    /// <summary>
    /// Rotates point about pivot by Euler angles. Here only z is set, which rotates within the UI
    /// plane.
    /// </summary>
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        Vector3 dir = point - pivot; // get point direction relative to pivot
        dir = Quaternion.Euler(angles) * dir; // rotate it
        point = dir + pivot; // calculate rotated point
        return point; // return it
    }
}
