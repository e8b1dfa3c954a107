using UnityEngine;

namespace Majong {
	/// <summary>
	/// Time and medal of a mahjong round, read by the result screen.
	/// </summary>
	public class MajongTimer : MonoBehaviour {
		public float FullTime;
		public int Medal;
	}
}
