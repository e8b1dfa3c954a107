/*
 * Names three difficulties; NORMAL is zero, so it is the default value.
 */
using UnityEngine;

namespace game {
	[System.Serializable]
	public enum DIFFICULTY_NAMES {
		NORMAL = 0,
		EASY = 1,
		HARD = 2,
	}
}
