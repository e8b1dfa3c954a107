// Stand-in for Steam (an outside service): keeps and logs the achievements the game reports to it.
using System.Collections.Generic;
using UnityEngine;

namespace game
{
	public class SteamManager : MonoBehaviour
	{
		public List<string> Achievements = new List<string>();

		public void SetAchievement(string key)
		{
			Achievements.Add(key);
			Debug.Log("Steam achievement: " + key);
		}
	}
}
