/*
 * Names five sides as int values zero to four, ABOVE included.
 */
using UnityEngine;

namespace Majong {
	public enum SIDE : int {
		TOP = 0,
		BOTTOM = 1,
		LEFT = 2,
		RIGHT = 3,
		ABOVE = 4,
	}
}
