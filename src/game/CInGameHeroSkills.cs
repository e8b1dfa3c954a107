/*
 * Reads nine skill percentages from the profile and applies the nonzero ones. Some are kept as
 * timer percentages exposed to other code, and others at once speed up units or raise resource
 * income.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	// Бонусы для игрока, влияющие на игру
	public class CInGameHeroSkills : MonoBehaviour 
	{
		private const float allPercent = 100;


		public static CInGameHeroSkills Instance { get; private set;}
		public int rain_shtorm_timer_percent { get; private set; }
		public int sun_rainbow_timer_percent { get; private set; }
		public int wind_moon_timer_percent { get; private set; }
		public int skill_bonus_time_percent { get; private set; }

		void Awake()
		{
			Instance = this;
		}

		void Start () {
			StartCoroutine(enableSkills());
		}

		// Раздача навыков
		IEnumerator enableSkills()
		{			
			// Waits 0.1 s of scaled time before touching CUnitController and CLevelController.
			// This never finishes while the time scale is 0.
			yield return new WaitForSeconds(0.1f);

			for(int i = 1; i <= 9; i++)
			{
				// Keys run "skill1_percent" through "skill9_percent"; with no profile every value
				// is 0 and skipped.
				int pr = CProfileManager.isExist() ? CProfileManager.getProperty("skill" + i + "_percent") : 0;
				if (pr <= 0) continue;

				switch(i)
				{
					case 1: rain_shtorm_timer_percent = pr; break;
					case 2: workerFastSpeed(pr); break;
					// Skills 3, 6, 8 and 9 use base resources 0 to 3 in that order.
					case 3: moreResources(pr,ResourceList.BaseResources[0]); break;
					case 4: skill_bonus_time_percent = pr; break;
					case 5: wind_moon_timer_percent = pr; break;
					case 6: moreResources(pr,ResourceList.BaseResources[1]); break;
					case 7: sun_rainbow_timer_percent = pr; break;
					case 8: moreResources(pr,ResourceList.BaseResources[2]); break;
					case 9: moreResources(pr,ResourceList.BaseResources[3]); break;

					default: break;
				}
			}
		}


		private void workerFastSpeed(int skill_percent)
		{
			CUnitController.Instance.SpeedUpByPercent(skill_percent);
		}

		private void moreResources(int skill_percent, Sprite type)
		{
			CLevelController.Instance.AddBonusIncomeResourcePercent(type, skill_percent);
		}

	}
}
