/*
 * Opens the end-of-level screen. It first flushes in-game award counts to the profile, then shows
 * the level name, elapsed time and earned medals. The time comes from CLevelTiming when present,
 * otherwise from a Majong timer on the parent. It then stores the best medal count for the level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	// Экран полученных наград
	public class CLevelResult : MonoBehaviour {
		public Text title;
		public Text time_text;
		
		public void show()
		{
            gameObject.SetActive(true);
            if (CInGameAwards.Instance)
                CInGameAwards.Instance.saveResults();
			
			title.text = TextReplaceController.GetLevelName(GameController.Current_level_number);

			int timerToShow = 0;
			int medalCount = 0;

			if (CLevelTiming.Instance)
			{
				// Includes time added or removed by the player, so the shown time matches the
				// level's final time.
				timerToShow = (int)(CLevelTiming.Instance.game_main_timer + CLevelTiming.Instance.externalChangedTime);
				medalCount = CLevelTiming.Instance.medal;
			}
			else if (transform.parent.GetComponent<Majong.MajongTimer>())
			{
				timerToShow = (int) transform.parent.GetComponent<Majong.MajongTimer>().FullTime;
				medalCount = transform.parent.GetComponent<Majong.MajongTimer>().Medal;
			}

			// For example, 125 seconds shows as "2:05".
			string seconds = string.Format("{0}:{1:00}",timerToShow / 60,timerToShow % 60);
			time_text.text = TextReplaceController.GetTextWithParameter("Time",seconds);

			Transform medalParent = transform.Find("medals");
			// Medals at or above the earned count are dimmed, so with 1 medal children 1 and 2 are
			// darkened.
			for(int i = 0; i < 3; i++)
			{
			    if (i < medalCount)
                    continue;
                
			    medalParent.GetChild(i).GetComponent<Image>().color = new Color(0,0,0,0.25f);
			}

			// Заполнение инфы о медалях
			string medalName = "level" + GameController.Current_level_number + "_medal";
			var medal_count = CProfileManager.getProperty (medalName);//прогресс медалек
			var level_medal = medalCount; // пещенные в последнем прохождении

			// однако, некоторые уровни - прототипы, то есть уроки, необходимо дополнительно отокрыть 0 уровень медалью
			if (level_medal <= 0) level_medal = 1;

			// ставим максимальный прогресс
			if (level_medal > medal_count)
				CProfileManager.setProperty (medalName, level_medal);

			// Saves even when the medal did not improve, which also persists the award counts
			// flushed above.
			CProfileManager.saveProfile();

		}
	}
}
