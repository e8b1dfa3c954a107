/*
 * Names upgrade kinds zero to eight; E_MAX_UPGRADE is seven and comes before E_SHERIF_UPGRADE.
 */
using UnityEngine;

namespace game {
	public enum E_UPGRADE_TYPE {
		E_HOME_UPGRADE = 0,
		E_FOOD_UPGRADE = 1,
		E_WOOD_UPGRADE = 2,
		E_IRON_UPGRADE = 3,
		E_0_UPGRADE = 4,
		E_WORKER_UPGRADE = 5,
		E_WIGVAM_UPGRADE = 6,
		E_MAX_UPGRADE = 7,
		E_SHERIF_UPGRADE = 8,
	}
}
