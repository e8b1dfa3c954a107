/*
 * Names four administration building kinds, valued zero through three.
 */
using UnityEngine;

namespace game {
	public enum E_ADMINISTRATION_TYPE {
		ADMINISTRATION = 0,
		BANK = 1,
		POST_OFFICE = 2,
		SHERIF = 3
	}
}
