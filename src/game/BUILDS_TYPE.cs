/*
 * Flags enum of build kinds, one distinct bit each, so values combine.
 */
using UnityEngine;

namespace game {
	[System.Flags]
	[System.Serializable]
	public enum BUILDS_TYPE {
		NONE = 0x0,
		SURVEY = 0x1,
		STANDART = 0x2,
		COLLECTION = 0x4,
		CHEATS = 0x8,
		DEMO = 0x10,
		MAP_CHEATS = 0x20,
		STEAM = 0x40
	}
}
