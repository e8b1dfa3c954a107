/*
 * Names level music kinds zero to six, with LAST equal to seven.
 */
using UnityEngine;

namespace game {
	public enum LEVEL_MUSIC_TYPE {
		RANDOM = 0,
		VILLAGE = 1,
		NIGHT_CITY = 2,
		CITY = 3,
		DESERT = 4,
		LEVEL1 = 5,
		LEVEL2 = 6,
		LAST = 7
	}
}
