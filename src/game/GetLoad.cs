/*
 * Delegate type for parameterless methods that return a float load.
 */
using UnityEngine;

namespace game {
	public delegate float GetLoad();
}
