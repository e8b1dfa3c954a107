/*
 * Rebuilds a darkness sprite's mesh from a polygon collider outline and scrolls its texture. Start
 * puts the outline into counter-clockwise order, maps the collider points into the sprite's pixel
 * rectangle, triangulates them by ear clipping and applies the result with OverrideGeometry. The
 * first instance keeps its material and scrolls it in Update. Later instances take that same
 * material and remove their own component, so a single offset drives all of them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace game
{
    public class Darknes : MonoBehaviour
    {

        Vector2 CurentOffset = Vector2.zero;
        public SpriteRenderer spriteRenderer;
        public PolygonCollider2D polygonCollider;

        /// <summary>
        /// First instance to finish Start; its material is shared by the rest.
        /// </summary>
        static Darknes first;

        void Start()
        {
            spriteRenderer.enabled = true;
            Vector2[] polygonPoints = polygonCollider.points;

            Vector2 size = spriteRenderer.sprite.rect.size;
            float res = 0;

            // s and d trail a by two points and one point, wrapping around, so each step adds the
            // cross product of (previous − middle) and (next − middle). For the counter-clockwise
            // square (0,0),(1,0),(1,1),(0,1) each term is −1 and res is −4, so a positive sum
            // means clockwise order.
            int s = polygonPoints.Length - 2;
            int d = polygonPoints.Length - 1;

            for (int a = 0; a < polygonPoints.Length; a++)
            {
                Vector2 ps = polygonPoints[s] - polygonPoints[d];
                Vector2 pd = polygonPoints[a] - polygonPoints[d];
                res += ps.x * pd.y - ps.y * pd.x;
                s = d;
                d = a;
            }

            // Reversing a clockwise outline makes it counter-clockwise, the order whose convex
            // corners IsConvex reports as positive turns.
            if (res > 0)
            {   
                for (int a = 0; a < polygonPoints.Length / 2; a++)
                {
                    Vector2 tmp = polygonPoints[a];
                    polygonPoints[a] = polygonPoints[polygonPoints.Length - 1 - a];
                    polygonPoints[polygonPoints.Length - 1 - a] = tmp;
                }
            }

            for (int a = 0; a < polygonPoints.Length; a++)
            {
                // Divides by 5.12 and 2.88, shifts by 0.5 and scales to the sprite rectangle:
                // collider (0,0) lands at the rectangle's centre, and x = 2.56 lands at size.x.
                // Results are clamped into the rectangle.
                polygonPoints[a] = new Vector2(
                    (polygonPoints[a].x / 5.12f + 0.5f) * size.x,
                    (polygonPoints[a].y / 2.88f + 0.5f) * size.y
                );

                if (polygonPoints[a].x < 0)
                {
                    polygonPoints[a].x = 0;
                }
                if (polygonPoints[a].y < 0)
                {
                    polygonPoints[a].y = 0;
                }

                if (polygonPoints[a].x > size.x)
                {
                    polygonPoints[a].x = size.x;
                }
                if (polygonPoints[a].y > size.y)
                {
                    polygonPoints[a].y = size.y;
                }
            }


            // A polygon of n points gives n − 2 triangles of three indices each.
            ushort[] triangles = new ushort[(polygonCollider.points.Length - 2) * 3];
            int index = 0;

            LinkedList<Vector3> ll = new LinkedList<Vector3>();
            for(int a = 0; a < polygonPoints.Length; a++)
            {
                // z holds the point's array index, so triangles can still refer to polygonPoints
                // after nodes are removed.
                ll.AddLast(new Vector3(polygonPoints[a].x, polygonPoints[a].y, a));
            }

            // Ear clipping: a convex vertex whose triangle with its two neighbours contains no
            // other remaining point is emitted and removed. The walk wraps around until three
            // points are left, and those form the last triangle below.
            for (var node = ll.First; ll.Count > 3; node = CycleNext(ll, node))
            {
                if (!IsConvex(ll, node))
                {
                    continue;
                }
                bool flag = true;
                for (var someNode = ll.First; someNode != null; someNode = someNode.Next)
                {
                    var prev = CyclePrevious(ll, node);
                    var next = CycleNext(ll, node);
                    if (someNode == prev || someNode == node || someNode == next)
                    {
                        continue;
                    }
                    if (!IsPointInTriangle(someNode.Value, prev.Value, node.Value, next.Value))
                    {
                        continue;
                    }
                    flag = false;
                }
                if (flag)
                {
                    triangles[index] = (ushort)CyclePrevious(ll, node).Value.z;
                    index++;
                    triangles[index] = (ushort)node.Value.z;
                    index++;
                    triangles[index] = (ushort)CycleNext(ll, node).Value.z;
                    index++;
                    ll.Remove(node);
                }
            }

            foreach(Vector3 vertex in ll)
            {
                triangles[index] = (ushort)vertex.z;
                index++;
            }

            Sprite sp = Sprite.Create(spriteRenderer.sprite.texture, spriteRenderer.sprite.rect, new Vector2(0.5f, 0.5f));
            sp.OverrideGeometry(polygonPoints, triangles);

            spriteRenderer.sprite = sp;

            // Later instances share the first material and remove only this component; their
            // SpriteRenderer and its new geometry stay.
            if (first != null && first != this)
            {
                spriteRenderer.material = first.spriteRenderer.material;

                Destroy(this);
            }
            else
            {
                spriteRenderer.material.SetTextureOffset("_MainTex", CurentOffset);
                first = this;
            }
        }

        LinkedListNode<Vector3> CycleNext(LinkedList<Vector3> l, LinkedListNode<Vector3> p)
        {
            return p.Next == null? l.First : p.Next;
        }

        LinkedListNode<Vector3> CyclePrevious(LinkedList<Vector3> l, LinkedListNode<Vector3> p)
        {
            return p.Previous == null ? l.Last : p.Previous;
        }

        /// <summary>
        /// A left turn (positive cross product) at p is a convex corner in counter-clockwise order.
        /// </summary>
        bool IsConvex(LinkedList<Vector3> l, LinkedListNode<Vector3> p)
        {
            Vector2 v = p.Value - CyclePrevious( l, p).Value;
            Vector2 u = CycleNext( l, p).Value - p.Value;

            float kross = (v.x * u.y - v.y * u.x);
            return kross > 0;
        }

        bool IsPointInTriangle(Vector3 p, Vector3 t1, Vector3 t2, Vector3 t3)
        {
            Vector3 e1 = t2 - t1;
            Vector3 e2 = t3 - t1;
            Vector3 tp = p - t1;
            // Solves p = t1 + s*e1 + t*e2; points on edges count as inside.
            float t = (tp.x * e1.y - e1.x * tp.y) / (e2.x * e1.y - e1.x * e2.y);
            if (!(t >= 0.0f && t <= 1.0f))
            {
                return false;
            }   
            float s = (tp.x * e2.y - e2.x * tp.y) / (e1.x * e2.y - e2.x * e1.y);
            if (!(s >= 0.0f && t + s <= 1.0f))
            {
                return false;
            }
            return true;
        }

        void Update()
        {
            // The offset grows by (0.01, 0.022) per second, e.g. to (0.1, 0.22) after 10 seconds.
            CurentOffset += new Vector2(0.01f, 0.022f) * Time.deltaTime;
            spriteRenderer.material.SetTextureOffset("_MainTex", CurentOffset);
        }
    }
}
