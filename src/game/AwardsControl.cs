using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	/// <summary>
	/// The map's awards panel. Each child is one award, named by its key (e.g. "ach_wood"): its
	/// Image shows the best medal the player's count has reached (dimmed while none), its Text the
	/// award's name, the count and the next threshold. The thresholds come from CAwardLevelsHolder.
	/// </summary>
	public class AwardsControl : MonoBehaviour {

		/// <summary>
		/// Bronze, silver and gold, in the order of the thresholds.
		/// </summary>
		public Sprite[] medals;

		private const string medalLetters = "bsg";

		/// <summary>
		/// Fills the panel from the profile; with isFillAchievments it also makes
		/// CInGameAwards.Achievments one achievement per award and threshold, those already reached
		/// complete.
		/// </summary>
		public void setAwardsValue(bool isFillAchievments)
		{
			if (isFillAchievments)
				CInGameAwards.Achievments = new List<Achievment>();

			for (int i = 0; i < transform.childCount; i++)
			{
				Transform award = transform.GetChild(i);
				string key = award.name;
				string title = TextReplaceController.GetTextByKey(key);
				int count = CProfileManager.getProperty(key);
				int[] levels = CAwardLevelsHolder.Instance.getLevelsByShortName(key);

				int reached = 0;
				for (int level = 0; level < levels.Length; level++)
				{
					if (count >= levels[level])
						reached = level + 1;
					if (isFillAchievments)
						CInGameAwards.Achievments.Add(new Achievment(key, levels[level], medals[level], title, key + "_" + medalLetters[level]) { isComplete = count >= levels[level] });
				}

				Image medal = award.GetComponent<Image>();
				medal.sprite = medals[Mathf.Max(reached - 1, 0)];
				medal.color = reached > 0 ? Color.white : new Color(0, 0, 0, 0.25f);
				award.GetComponentInChildren<Text>(true).text = title + " " + count + (reached < levels.Length ? "/" + levels[reached] : string.Empty);
			}
		}
	}
}
