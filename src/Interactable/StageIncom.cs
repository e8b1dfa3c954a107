/*
 * Wraps one ResourceList as a serializable stage income entry.
 */
using UnityEngine;
using game;

namespace Interactable {
	[System.Serializable]
	public struct StageIncom {
		public ResourceList Resources;
	}
}
