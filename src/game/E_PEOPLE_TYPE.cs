/*
 * Eleven people kinds, zero to ten, used as RequiredWorker and IUniversalWorker types.
 */
using UnityEngine;

namespace game {
	public enum E_PEOPLE_TYPE {
		E_WORKER = 0,
		E_HERO_SMALL = 1,
		E_TIME = 2,
		E_HERO_BIG = 3,
		E_CLICK = 4,
		E_SHERIF = 5,
		E_ENGINEER = 6,
		E_INDIAN = 7,
		E_TRAIN = 8,
		E_PEASANT = 9,
		E_GARDENER = 10
	}
}
