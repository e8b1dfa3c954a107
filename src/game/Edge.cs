/*
 * Serializable pair of integer start and end values for an edge.
 */
using UnityEngine;

namespace game {
	[System.Serializable]
	public struct Edge {
		public int start;
		public int end;
	}
}
