/*
 * Names six enemy kinds with integer values zero through five.
 */
using UnityEngine;

namespace game {
	public enum E_ENEMY_TYPES {
		ENEMY_SPIRIT = 0,
		ENEMY_GOBLIN = 1,
		ENEMY_GOLEM = 2,
		ENEMY_BOSS = 3,
		ENEMY_FISH = 4,
		ENEMY_SARACIN = 5
	}
}
