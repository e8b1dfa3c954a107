/*
 * Groups a start UnityEventFloat and an end UnityEvent into one serializable interaction.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Interactable {
	[System.Serializable]
	public struct Interaction {
		public UnityEventFloat StartInteraction;
		public UnityEvent EndInteraction;
	}
}
