/*
 * Names seven skills, zero to six; E_LAST, seven, equals the number of members before it.
 */
using UnityEngine;

namespace game {
	public enum E_SKILL_TYPE {
		E_SKILL_FAST_SPEED = 0,
		E_SKILL_FREEZE = 1,
		E_SKILL_FAST_RES_GENERATE = 2,
		E_SKILL_PLUS_RES_3 = 3,
		E_SKILL_MORE_RES = 4,
		E_SKILL_PLUS_WORKER = 5,
		E_SKILL_PLUS_RES_6 = 6,
		E_LAST = 7,
	}
}
