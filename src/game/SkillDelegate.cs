using UnityEngine;

namespace game {
	/// <summary>
	/// Called with a skill's name and its time cost.
	/// </summary>
	public delegate void SkillDelegate(string f_name, float timeCost);
}
