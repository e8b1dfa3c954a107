/*
 * Holds a stage price: a ResourceList plus a special requirements sprite.
 */
using UnityEngine;
using game;

namespace Interactable {
	[System.Serializable]
	public struct StagePrice {
		public Sprite SpecialRequirementsSprite;
		public ResourceList Resources;
	}
}
