/*
 * Same start and end event pair as Interactable.Interaction, in namespace game.
 */
using UnityEngine;
using UnityEngine.Events;
using Interactable;

namespace game {
	[System.Serializable]
	public struct Interaction {
		public UnityEventFloat StartInteraction;
		public UnityEvent EndInteraction;
	}
}
