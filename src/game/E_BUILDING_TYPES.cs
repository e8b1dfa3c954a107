/*
 * Names ten building kinds, farm through jewellery, valued zero to nine.
 */
using UnityEngine;

namespace game {
	public enum E_BUILDING_TYPES {
		E_FARM = 0,
		E_MILL = 1,
		E_LUMBERCAMP = 2,
		E_MINE = 3,
		E_SUN_TOWER = 4,
		E_WIND_TOWER = 5,
		E_SNOW_TOWER = 6,
		E_LIGHTNING_TOWER = 7,
		E_TOWER = 8,
		E_JEWELLERY = 9
	}
}
