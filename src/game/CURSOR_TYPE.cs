/*
 * Names eight cursor kinds, numbered zero through seven, system cursor first.
 */
using UnityEngine;

namespace game {
	public enum CURSOR_TYPE {
		SYSTEM_CURSOR = 0,
		GAME_CURSOR = 1,
		HIT_CURSOR = 2,
		FINGER_CURSOR = 3,
		BUILD_CURSOR = 4,
		ATTACK_CURSOR = 5,
		HEAL_CURSOR = 6, 
		CLICK_CURSOR = 7
	}
}
