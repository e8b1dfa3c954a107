using UnityEngine;

namespace game {
	[System.Serializable]
	public struct StageIncom {
		public ResourceList Resources;
	}
}
