/*
 * Builds the road graph from the attached Graph component on wake and answers route questions over
 * it. Each Graph point becomes a Point with a hidden step marker, edges become two-way neighbour
 * links, and ladder tops are snapped into place. GetPath runs a danger-weighted search from the
 * destination and follows search_parent back from the start, while MarkAllReachablePointFrom
 * writes hop counts with -1 for unreached points. Both write the weight field shared by all
 * Points, so a result holds only until the next search.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    public class CWaypoints : MonoBehaviour
    {
        public static CWaypoints Instance { get; private set; }
        public List<Point> points = new List<Point>();

        public GameObject stepPrefab;
        private bool isRoadDangerShown = false;
        void Awake()
        {
            // A second instance logs an error and keeps the first; it never builds points of its
            // own.
            if (Instance != null)
            {
                Debug.LogError("Cwaypoints Instance was already created!");
                return;
            }
            else
                Instance = this;

            graph = GetComponent<Graph>();
            if (!graph)
            {
                Debug.LogError("Cwaypoints missing Graph Component!");
                return;
            }
            InitWaypointsList();
        }

        void InitWaypointsList()
        {
            points.Clear();
            List<Point> ladders = new List<Point>(5);

            for (int i = 0; i < graph.points.Count; i++)
            {
                var step = Instantiate(stepPrefab, transform);
                // Graph positions are local to this object and are turned into world space; the
                // point's number is its index in points.
                Point point = new Point(transform.TransformPoint(graph.points[i].point), i, graph.points[i].property, step);
                points.Add(point);
                if (graph.points[i].property.Contains("isLadderUp"))
                    ladders.Add(point);
            }
            // Neighbours must exist before ladders are fixed, since each top is chosen among a
            // ladder point's neighbours; every ladder point needs at least one.
            CalcNeighbours();
            foreach (var ladder in ladders)
            {
                Point second = ladder.neighbours[0];

                // Picks the neighbour whose height above the ladder is closest to 1.75. Example:
                // neighbours 1.7 and 0.1 above give gaps of 0.05 and 1.65, so the first is chosen.
                float height_dist = Mathf.Abs(second.position.y - ladder.position.y - 1.75f);
                for (int j = 1; j < ladder.neighbours.Count; j++)
                {
                    if (Mathf.Abs(ladder.neighbours[j].position.y - ladder.position.y - 1.75f) < height_dist)
                    {
                        height_dist = Mathf.Abs(ladder.neighbours[j].position.y - ladder.position.y - 1.75f);
                        second = ladder.neighbours[j];
                    }
                }
                second.property = "isLadderDown";

                // The top is set to exactly 1.75 above the ladder and 0.314 toward the side it was
                // already on.
                float sign = Mathf.Sign(second.position.x - ladder.position.x);
                second.position = ladder.position + new Vector3(sign * 0.314f, 1.75f);// should ok while x - value scale for ladder = 1;
            }
        }
        private void CalcNeighbours()
        {
            // Each edge links both ends, so a repeated edge gives repeated neighbour entries.
            for (int i = 0; i < graph.edges.Count; i++)
            {
                int a = graph.edges[i].start;
                int b = graph.edges[i].end;

                points[a].neighbours.Add(points[b]);
                points[b].neighbours.Add(points[a]);
            };
        }

        /// <summary>
        /// Inserts a new point between two adjacent points; when a and b are not neighbours nothing
        /// changes and a is returned.
        /// </summary>
        public Point SpleetEdges(Point a, Point b, Vector3 newPointPlace)
        {
            int index = a.neighbours.FindIndex((Point x) => { return x == b; });

            if (index < 0)
                return a;
            a.neighbours.RemoveAt(index);
            b.neighbours.Remove(a);

            Point newPoint = AddLeaf(a, newPointPlace);

            newPoint.neighbours.Add(b);
            b.neighbours.Add(newPoint);
            return newPoint;
        }

        public Point AddLeaf(Point a, Vector3 newPointPlace)
        {
            var step = Instantiate(stepPrefab, transform);
            // Numbered by the current count so that point_number stays equal to its index in
            // points.
            Point newPoint = new Point(newPointPlace, points.Count, string.Empty, step);

            points.Add(newPoint);

            newPoint.neighbours.Add(a);
            a.neighbours.Add(newPoint);

            return newPoint;
        }

        /// <summary>
        /// Weighted search from from: entering a point costs 1 plus 1000 per unit of its Danger, so
        /// a point with Danger 2 costs 2001 and routes go around danger where another way exists.
        /// It stops once to is seen as a neighbour, leaving search_parent links that lead back to
        /// from.
        /// </summary>
        private void ReadWay(Point from, Point to)
        {
            if (from == null || to == null)
                return;

            List<Point> WeightedPoints = new List<Point>();

            foreach (var point in points)
            {
                // Every point starts at int.MaxValue, so the first time a point is reached always
                // counts as shorter.
                point.weight = int.MaxValue;
            }

            from.weight = 0;
            WeightedPoints.Add(from);

            while (WeightedPoints.Count > 0)
            {
                //нужно как-то извлечь элемент с минимальным весом
                Point current = WeightedPoints[0];
                WeightedPoints.RemoveAt(0);

                //просматриваем соседей
                foreach (var neighbour in current.neighbours)
                {
                    int dangerWeight = neighbour.Danger * 1000 + 1;
                    if (neighbour.weight > current.weight + dangerWeight)
                    {
                        neighbour.weight = current.weight + dangerWeight;
                        neighbour.search_parent = current;
                        AddToList(WeightedPoints, neighbour);
                    }
                    if (neighbour == to)
                    {
                        return;
                    }
                }
            }
        }

        void AddToList(List<Point> l, Point item)
        {
            // Keeps the open list sorted by ascending weight; any earlier entry for the point is
            // removed before it is put back at the searched position.
            int index = l.BinarySearch(item, new PointComparer());

            //если элемент существует заменяем его
            l.Remove(item);
            if (index < 0)
                l.Insert(~index, item);
            else
                l.Insert(index, item);
        }

        /// <summary>
        /// Starts from the point nearest the position. If the position already lies on the segment
        /// toward the second point, the first point is dropped so that the unit does not walk back.
        /// </summary>
        public List<Point> GetPath(Vector3 StartOffset, Point to)
        {
            Point from = GetNearPoint(StartOffset);

            var result = GetPath(from, to);
            if (result.Count < 2)
                return result;

            Vector2 edge = result[0].position - result[1].position;
            float sign = Mathf.Sign(edge.x);
            Vector2 unitOffset = StartOffset - result[1].position;

            // Example: first points at (0,0) and (2,0) with the unit at (1,0) give a zero cross
            // product and an offset of 1 within the edge length of 2, so the first point is
            // removed.
            if (Mathf.Abs(unitOffset.x * edge.y - unitOffset.y * edge.x) < 0.00001f && unitOffset.x * sign >= 0 && unitOffset.x * sign <= Mathf.Abs(edge.x))
            {
                result.RemoveAt(0);
            }

            return result;
        }

        public List<Point> GetPath(Point from, Point to)
        {
            List<Point> result = new List<Point>();
            // The search starts at the destination, so search_parent links from from lead toward
            // to.
            ReadWay(to, from);

            for (Point current = from; current != to; current = current.search_parent)
            {
                // A null link means to was not reached, and more steps than there are points means
                // the links loop; either way the route is empty.
                if (current == null || result.Count > points.Count)
                    return new List<Point>();
                result.Add(current);
            }
            result.Add(to);
            return result;
        }

        public int GetRoadDangerousPointIndex(List<Point> road)
        {
            // The first and last points are ignored, so danger at the start or the destination
            // does not count; an empty road gives -1.
            return road.FindIndex(point => point.IsDangerous && point != road[0] && point != road[road.Count - 1]);
        }
        public Point GetRoadDangerousPoint(Point from, Point to, bool isShow = false)
        {
            List<Point> road = GetPath(from, to);
            int dangerIndex = GetRoadDangerousPointIndex(road);
            if (dangerIndex < 0)
                return null;
            else
            {
                if (isShow)
                    StartCoroutine(ShowRoadDanger(road));
                return road[dangerIndex];
            }
        }

        IEnumerator ShowRoadDanger(List<Point> road)
        {
            // Only one highlight runs at a time; calls made while it runs, or during the
            // one-second pause after it, are ignored.
            if (isRoadDangerShown)
                yield break;
            isRoadDangerShown = true;
            for (int i = 1; i < road.Count - 1; i++)
            {
                // Steps are shown from the second point up to, but not including, the first
                // dangerous one, 0.05 seconds apart.
                if (road[i].IsDangerous) break;
                road[i].ShowStep(road[i + 1].position, i);
                yield return new WaitForSeconds(0.05f);
            }
            yield return new WaitForSeconds(1);
            isRoadDangerShown = false;
        }
        private class PointComparer : IComparer<Point>
        {
            public int Compare(Point x, Point y)
            {
                // Orders points by ascending weight.
                return x.weight - y.weight;
            }
        }

        /// <summary>
        /// Distance uses x and y only; on a tie the earlier point wins, and with no points the
        /// result is null.
        /// </summary>
        public Point GetNearPoint(Vector3 vec)
        {
            if (points.Count == 0)
                return null;

            Point near = null;
            double min_dist = float.MaxValue;
            for (int i = 0; i < points.Count; i++)
            {
                double dist = ((Vector2)(points[i].position - vec)).SqrMagnitude();
                if (min_dist > dist)
                {
                    near = points[i];
                    min_dist = dist;
                }
            }
            return near;
        }

        internal bool IsLeaf(int place_pos)
        {
            if (place_pos < 0 || place_pos >= points.Count)
                return false;
            // Checked by index; an index out of range is not a leaf.
            return points[place_pos].neighbours.Count <= 1;
        }

        private Graph graph;

        /// <summary>
        /// Breadth-first hop counts from startPoint. A dangerous point gets a weight but is not
        /// expanded, so points behind it stay unreached and end at -1. Example: along S, A, D, B
        /// with D dangerous, S is 0, A is 1, D is 2 and B is -1.
        /// </summary>
        public void MarkAllReachablePointFrom(Point startPoint)
        {
            List<Point> WeightedPoints = new List<Point>(points.Count);

            points.ForEach(point => point.weight = int.MaxValue);
            startPoint.weight = 0;
            foreach (var neighbour in startPoint.neighbours)
            {
                neighbour.weight = 1;
                WeightedPoints.Add(neighbour);
            }

            while (WeightedPoints.Count > 0)
            {
                Point current = WeightedPoints[0];
                WeightedPoints.RemoveAt(0);
                if (current.IsDangerous)
                    continue;
                foreach (var neighbour in current.neighbours)
                {
                    if (neighbour.weight > current.weight + 1)
                    {
                        neighbour.weight = current.weight + 1;
                        WeightedPoints.Add(neighbour);
                    }
                }
            }

            points.ForEach(point => point.weight = point.weight == int.MaxValue ? -1 : point.weight);
        }

        /// <summary>
        /// Draws points at random without replacement until one is not dangerous; null when there
        /// are no points or every point is dangerous.
        /// </summary>
        public Point GetRandomFreePoint()
        {
            List<Point> copy = new List<Point>(points);
            while (copy.Count > 0)
            {
                Point p = copy[Random.Range(0, copy.Count)];
                if (p.IsDangerous == false)
                    return p;
                copy.Remove(p);
            }
            return null;
        }
    }
}
