using UnityEngine;

namespace game {
	/// <summary>
	/// A level goal: the level's stock of resource must reach need_count. A goal such as "build
	/// 3 wigwams" counts a hidden resource (see ResourceList.IsNeedShow) that the wigwam stage
	/// gives as income. dict_text is the text key shown with need_count as its parameter.
	/// </summary>
	[System.Serializable]
	public class CObective {
		public string dict_text;
		public int need_count;
		public Sprite resource;
	}
}
