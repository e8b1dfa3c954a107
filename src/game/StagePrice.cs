using UnityEngine;

namespace game {
	[System.Serializable]
	public struct StagePrice {
		public Sprite SpecialRequirementsSprite;
		public ResourceList Resources;
	}
}
