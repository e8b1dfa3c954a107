using System.Collections.Generic;
using UnityEngine;

namespace game
{
    /// <summary>
    /// The level's road graph, read by CWaypoints beside it: points in its local space and edges
    /// between point indexes.
    /// </summary>
    public class Graph : MonoBehaviour
    {
        public List<GraphPoint> points = new List<GraphPoint>();
        public List<Edge> edges = new List<Edge>();
    }
}
