/*
 * Counts award-related gains during a level and unlocks achievements when the stored total plus
 * this level's count reaches a target. Per-level counts live in level_awards and are fed through
 * addProgress, either from a resource list or from a named count. Each change triggers
 * checkAchievment, which scans the static Achievments list, marks matches complete, optionally
 * reports them to Steam, and writes that key to the profile. It then queues a sliding pop-up on
 * the achievement panel. saveResults adds every remaining count to the profile, and scene-load
 * handling finds the panel that pop-ups need.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


namespace game
{

	public class CInGameAwards : MonoBehaviour {
		/// <summary>
		/// Shared by every instance; checks are skipped while it is null.
		/// </summary>
		public static List<Achievment> Achievments;

        /// <summary>
        /// Holds gains from this level that are not yet added to the profile. The key set is fixed
        /// here, so addProgress ignores any name not listed.
        /// </summary>
        private Dictionary<string, int> level_awards;

		// panels
		private RectTransform achievmentPanel;

		/// <summary>
		/// Total seconds per pop-up, split into three equal parts: slide in, hold and slide out.
		/// </summary>
		private float showTime = 3f;
		/// <summary>
		/// Unscaled time at which the most recently queued pop-up starts; it spaces pop-ups apart.
		/// </summary>
		private float lastStartTime = 0;

		/// <summary>
		/// Stays null outside the Steam version, so achievements are then only shown in game.
		/// </summary>
		private SteamManager steamManager;

		public List<string> award_medal_image;

		// for faster creating of achievement keys
		private StringBuilder stringBuilder = new StringBuilder();	

		/// <summary>
		/// Set on each enable, so the most recently enabled instance wins.
		/// </summary>
		public static CInGameAwards Instance { get; private set;}

		/// <summary>
		/// Each enable builds a fresh dictionary, so any unsaved counts from before are dropped.
		/// Building a new one also keeps the Add calls from throwing on existing keys.
		/// </summary>
		void OnEnable()
		{
			Instance = this;
            award_medal_image = new List<string>();
            level_awards = new Dictionary<string, int>();
            level_awards.Add("ach_road_1", 0); 
            level_awards.Add("ach_road_2", 0); 
            level_awards.Add("ach_wigwam", 0); 
            level_awards.Add("ach_city", 0);
            level_awards.Add("ach_heand", 0);
            level_awards.Add("ach_wreath", 0);
            level_awards.Add("ach_bandit", 0); 
            level_awards.Add("ach_bridge", 0); 
            level_awards.Add("ach_totem", 0);
            level_awards.Add("ach_garden", 0); 
            level_awards.Add("ach_tir", 0); 
            level_awards.Add("ach_stars_0", 0); 
            level_awards.Add("ach_stars_1", 0); 
            level_awards.Add("ach_stars_2", 0); 
            level_awards.Add("ach_stars_3", 0); 
            level_awards.Add("ach_stars_4", 0); 
            level_awards.Add("ach_stars_5", 0); 
            level_awards.Add("ach_stars_6", 0); 
            level_awards.Add("ach_stars_7", 0); 
            level_awards.Add("ach_food", 0); 
            level_awards.Add("ach_TNT", 0); 
            level_awards.Add("ach_stone", 0); 
            level_awards.Add("ach_gold", 0); 
            level_awards.Add("ach_wood", 0); 
			 
            // Subscribed on every enable and removed on disable, so one handler is live.
            SceneManager.sceneLoaded += OnLevelFinishedLoading;

			if (GameController.isSteamVersion) {
				steamManager = GameController.GetSteamManager();
			}						
		}

		void OnDisable()
		{
			SceneManager.sceneLoaded -= OnLevelFinishedLoading;
		}

		/// <summary>
		/// Adds this level's gains to the stored totals and zeroes them, so each gain is added once.
		/// </summary>
		public void saveResults() 
		{
			// Iterates over a copy of the keys, because writing entries while enumerating Keys
			// would invalidate the enumerator.
			foreach (var key in new List<string>(level_awards.Keys)) 
			{
				CProfileManager.setProperty(key, CProfileManager.getProperty(key) + level_awards[key]);
				level_awards[key] = 0;
			}
			CProfileManager.saveProfile ();			
		}
	
		// Проверка ачивок в начале уровня
		void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
		{
			// Both checks run independently, so a name containing both words runs both blocks. If
			// the panel is not found, the previous reference is kept.
			if (scene.name.Contains("Level"))
			{
                GameObject achievPanObj = GameObject.Find("AchievmentPanel");
				if (!achievPanObj) 
					return;                                                            
                achievmentPanel = achievPanObj.GetComponent<RectTransform>();		
            }

			if (scene.name.Contains("Map"))
			{
				// Refreshes the map's awards list; this chain expects the whole hierarchy to
				// exist.
				GameObject.Find("Canvas_UI").transform.Find("Awards_panel").Find("Scroll View")
                     .Find("Viewport").Find("AwardsControl").GetComponent<AwardsControl>().setAwardsValue(true);

                GameObject achievPanObj = GameObject.Find("AchievmentPanel");
				if (!achievPanObj) 
					return;                                                            
                achievmentPanel = achievPanObj.GetComponent<RectTransform>();
            }
		}

		// Заполение информации об ачивках в начале уровня
		public void addProgress(ResourceList resList, bool isAddHiden)
		{
			// Resources whose IsNeedShow equals isAddHiden are skipped. So true processes
			// resources that are not shown, and false processes the shown ones.
			foreach (var res in resList)
			{
				if (ResourceList.IsNeedShow(res.Key) == isAddHiden) 
					continue;

				if (!ResourceList.isBase(res.Key))
					addProgress(res.Key.name, res.Value);
				else
				{
					// Base resources map to "ach_" plus the sprite name with "_res" removed, for
					// example "wood_res" becomes "ach_wood". Other resources use the sprite name
					// as is.
					stringBuilder.Clear().Append("ach_").Append(res.Key.name).Replace("_res",string.Empty);
					addProgress(stringBuilder.ToString(), res.Value);
				}
			}	
		}

		public void addProgress(string _name, int _count)
		{
			// Names outside the fixed key set are ignored.
			if (!level_awards.ContainsKey(_name))
				return;
			level_awards[_name] += _count;
			checkAchievment(_name);
		}

		// Проверка вхождения несчитанных наград в описание ачивок
		void checkAchievment(string _name)
		{
			// Without a panel or an achievement list the count still accumulates; only unlocking
			// waits.
			if (achievmentPanel == null)
				return;
			if (Achievments == null)
				return;	

			for(int i = 0; i < Achievments.Count; i++)
			{
				Achievment curAchiv = Achievments[i];
				if (_name != curAchiv.Need)
					continue;
						
				int levelCount = level_awards[_name];
				int playerCount = CProfileManager.getProperty(_name);
				// An achievement unlocks when NeedCount is at most level plus profile. For
				// example, NeedCount 10 with profile 7 and level 3 gives 10 > 10, which is false,
				// so it completes.
				if (curAchiv.isComplete || curAchiv.NeedCount > levelCount + playerCount) 
					continue;

				curAchiv.isComplete = true;
				// Written back into the list so the completed flag persists even if Achievment is
				// a value type.
				Achievments[i] = curAchiv;
				if (steamManager != null)
				{
					// Передача ачивок в стим
					steamManager.SetAchievement(curAchiv.Key);
				}
				// Flushes this key to the profile and zeroes it, so saveResults does not add it
				// twice. Later matches in the loop still see the full total.
				CProfileManager.setProperty(_name, CProfileManager.getProperty(_name) + level_awards[_name]);
				CProfileManager.saveProfile();
				level_awards[_name] = 0;
				showPanel(curAchiv, achievmentPanel);
			}
		}

		// Перемещения панели на экране 
		void showPanel(Achievment achiev, RectTransform panel) 
		{
			// If the last pop-up started at 10 and now is 11, the wait is 2 and lastStartTime
			// becomes 13. A negative wait starts the pop-up at once.
			var waitTime = (lastStartTime + showTime) - Time.unscaledTime;
			StartCoroutine(movePanel(achiev, waitTime, panel));
			// This records when the pop-up will show, so the next one waits for its whole showTime.
			lastStartTime = Time.unscaledTime + Mathf.Max(waitTime, 0);
		} 

		IEnumerator movePanel(Achievment achiev, float waitTime, RectTransform panel) 
		{
			if (waitTime > 0)
				yield return new WaitForSecondsRealtime(waitTime);

			var timePart = showTime / 3;

			// Expects the icon Image at child 0 and the name Text at child 2.
			panel.GetChild(0).GetComponent<Image>().sprite = achiev.Image;
			panel.GetChild(2).GetComponent<Text>().text = achiev.Name;

			// The panel rises by its own height from its current y, with x set to 0.
			var minVector = new Vector2(0, panel.anchoredPosition.y);
			var maxVector = minVector + new Vector2(0, panel.sizeDelta.y);

			// The step is each frame's unscaled delta, so the slide ignores the game's time scale.
			for(var t = 0f; t < timePart; t+= Time.unscaledDeltaTime)
			{
				panel.anchoredPosition = Vector2.Lerp(minVector, maxVector, t / timePart);
				yield return null;
			}

			// Snaps to the exact end, since the loop stops just short of t equal to timePart.
			panel.anchoredPosition = maxVector;
			yield return new WaitForSecondsRealtime(timePart);

			for(var t = Time.unscaledDeltaTime; t < timePart; t+= Time.unscaledDeltaTime)
			{
				panel.anchoredPosition = Vector2.Lerp(maxVector, minVector, t / timePart);
				yield return null;
			}

			panel.anchoredPosition = minVector;
		}

	}
}
