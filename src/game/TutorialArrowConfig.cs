/*
 * Serializable settings for one tutorial arrow: target button or object name, interactable, stop
 * count, hide flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Interactable;

namespace game {
	[System.Serializable]
	public struct TutorialArrowConfig {
		public Button tipButton;
		public string tipObjectName;
		public InteractableObject universalObject;
		public int stopCount;
		public bool isHide;
	}
}
