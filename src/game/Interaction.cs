using UnityEngine;
using UnityEngine.Events;

namespace game {
	[System.Serializable]
	public struct Interaction {
		public UnityEventFloat StartInteraction;
		public UnityEvent EndInteraction;
	}
}
