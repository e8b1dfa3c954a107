using UnityEngine;

namespace game {
	/// <summary>
	/// A road point of the Graph: its local position and the road property workers react to
	/// there (e.g. "isLadderUp"), empty for none.
	/// </summary>
	[System.Serializable]
	public class GraphPoint {
		public Vector3 point;
		public string property = string.Empty;
	}
}
