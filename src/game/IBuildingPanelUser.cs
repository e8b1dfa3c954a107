/*
 * Internal contract for objects that receive an integer choice from a building panel.
 */
using UnityEngine;

namespace game {
	internal interface IBuildingPanelUser {
		void Choice(int i);
	}
}
