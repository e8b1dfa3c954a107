/*
 * Turns a wall's polygon collider into the visible shape of its sprite. The points are put in a
 * fixed winding, converted to pixel positions in a 1920×1080 frame, and triangulated by ear
 * clipping. The result is given to a new sprite, which also feeds the SpriteMask if one exists.
 * IsConvex, IsPointInTriangle and the cyclic neighbour helpers serve the ear clipping.
 */
namespace game
{
    using UnityEngine;
    using System.Collections.Generic;

    public class Wall : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;
        public PolygonCollider2D polygonCollider;

        private void Start()
        {
            spriteRenderer.enabled = true;
            Vector2[] points = polygonCollider.points;

            /////////let determine polygon clockwise
            float area = 0;
            int i = points.Length - 2;
            int j = points.Length - 1;
            // Each step adds the cross product of the edges from point j to its two neighbours.
            // For example, the counter-clockwise square (0,0),(1,0),(1,1),(0,1) gives -1 at every
            // corner, so a positive sum marks clockwise order, which is then reversed.
            for (int k = 0; k < points.Length; k++)
            {
                Vector2 a = points[i] - points[j];
                Vector2 b = points[k] - points[j];
                area += (a.x * b.y - a.y * b.x);
                i = j;
                j = k;
            }
            // The scale product flips the sign when the transform mirrors the shape on one axis.
            area *= transform.lossyScale.x * transform.lossyScale.y;
            if (area > 0)
            {
                for (int k = 0; k < points.Length / 2; k++)
                {
                    Vector2 t = points[k];
                    points[k] = points[points.Length - 1 - k];
                    points[points.Length - 1 - k] = t;
                }
            }

            float pixelsPerUnit = spriteRenderer.sprite.pixelsPerUnit;
            Vector2 screenSize = new Vector2(1920, 1080);

            for (int k = 0; k < points.Length; k++)
            {
                points[k] += polygonCollider.offset;
                // For example, with 100 pixels per unit, the world point (1,-0.5) becomes
                // (1060,490); values outside the frame are clamped to its edges.
                points[k] = (Vector2)transform.TransformPoint(points[k]) * pixelsPerUnit + screenSize / 2;

                if (points[k].x < 0)
                    points[k].x = 0;
                if (points[k].y < 0)
                    points[k].y = 0;

                if (points[k].x > screenSize.x)
                    points[k].x = screenSize.x;
                if (points[k].y > screenSize.y)
                    points[k].y = screenSize.y;
            }
            polygonCollider.offset += (Vector2)transform.position;
            transform.position = new Vector3(0, 0, transform.position.z);
            transform.localScale = new Vector3(1 / transform.lossyScale.x, 1 / transform.lossyScale.y, 1 / transform.lossyScale.z);


            // get indices
            ushort[] _indices = new ushort[(polygonCollider.points.Length - 2) * 3];
            int num_indices = 0;
            LinkedList<Vector3> proc = new LinkedList<Vector3>();
            for (int k = 0; k < points.Length; k++)
            {
                // The z component carries each point's original index into the sprite's vertex
                // list.
                proc.AddLast(new Vector3(points[k].x, points[k].y, k));
            }
            var current = proc.First;
            while (proc.Count > 3)
            {
                if (IsConvex(proc, current))
                {
                    bool found = true;
                    for (var p = proc.First; p != null; p = p.Next)
                    {
                        var prev = CyclePrevious(proc, current);
                        var next = CycleNext(proc, current);
                        if (p == prev || p == current || p == next) continue;
                        // An ear is rejected when any other remaining point lies inside its
                        // triangle or on its edges.
                        if (IsPointInTriangle(p.Value, prev.Value, current.Value, next.Value))
                        {
                            found = false;
                            break;
                        }
                    }
                    if (found)
                    {
                        _indices[num_indices] = (ushort)CyclePrevious(proc, current).Value.z;
                        num_indices++;
                        _indices[num_indices] = (ushort)current.Value.z;
                        num_indices++;
                        _indices[num_indices] = (ushort)CycleNext(proc, current).Value.z;
                        num_indices++;


                        proc.Remove(current);
                    }
                }
                // A removed node is detached, so its Next is null and the scan restarts from the
                // first node.
                current = CycleNext(proc, current);
            }
            foreach (Vector3 node in proc)
            {
                _indices[num_indices] = (ushort)node.z;
                num_indices++;
            }




            Sprite sprite = Sprite.Create(spriteRenderer.sprite.texture, spriteRenderer.sprite.rect, new Vector2(0.5f, 0.5f));
            sprite.OverrideGeometry(points, _indices);
            spriteRenderer.sprite = sprite;
            var maskCompo = GetComponent<SpriteMask>();
            if (maskCompo)
            {
                maskCompo.sprite = sprite;
            }
        }

        private LinkedListNode<Vector3> CycleNext(LinkedList<Vector3> l, LinkedListNode<Vector3> p)
        {
            return p.Next == null ? l.First : p.Next;
        }

        private LinkedListNode<Vector3> CyclePrevious(LinkedList<Vector3> l, LinkedListNode<Vector3> p)
        {
            return p.Previous == null ? l.Last : p.Previous;
        }

        private bool IsConvex(LinkedList<Vector3> l, LinkedListNode<Vector3> p)
        {
            Vector2 v1 = p.Value - CyclePrevious(l, p).Value;
            Vector2 v2 = CycleNext(l, p).Value - p.Value;
            float cross = v1.x * v2.y - v1.y * v2.x;
            // A positive cross product means a left turn, which is the convex case for the winding
            // set in Start.
            return cross > 0;
        }

        /// <summary>
        /// Barycentric test: p = t1 + u*v1 + v*v0.
        /// </summary>
        private bool IsPointInTriangle(Vector3 p, Vector3 t1, Vector3 t2, Vector3 t3)
        {
            Vector3 v0 = t2 - t1;
            Vector3 v1 = t3 - t1;
            Vector3 v2 = p - t1;

            // A degenerate triangle makes a denominator zero; the resulting NaN or infinity fails
            // the range checks, so the point counts as outside.
            float u = (v2.x * v0.y - v0.x * v2.y) / (v1.x * v0.y - v0.x * v1.y);
            if (u >= 0 && u <= 1)
            {
                float v = (v2.x * v1.y - v1.x * v2.y) / (v0.x * v1.y - v1.x * v0.y);
                if (v >= 0 && u + v <= 1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
