/*
 * Bit flags for a road cell, road, wall and building, which combine.
 */
using UnityEngine;

namespace game {
	[System.Serializable]
	[System.Flags]
	public enum ROAD_CELL_TYPE {
		None = 0x0,
		ROAD = 0x1,
		WALL = 0x2,
		BUILDING = 0x4
	}
}
