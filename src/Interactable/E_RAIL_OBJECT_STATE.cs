/*
 * Names five rail object states as integer values zero through four.
 */
namespace Interactable {
	public enum E_RAIL_OBJECT_STATE {
		FREE = 0,
		STATION = 1,
		BLOCK = 2,
		SPEED_DOWN = 3,
		STATION_SHORT =4
	}
}
