/*
 * Tracks the score of a mini-game and turns it into a result of 0, 1 or 2 for the silver and gold
 * thresholds. It also shows the score and starts the star animators once each threshold is
 * reached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using game;

namespace MiniGame
{
    public class StarScore : MonoBehaviour
    {
        int curentScore=0;             
        public int NeedToGold;
        private int NeedToSilver;
        Animator SilverStar;
        Animator GoldStar;
        Animator GoldDuck;
        Text Count;
		private int deltaSilverGold=10;
        void Awake()
        {
			if (CProfileManager.CurrentProfileDifficulty == DIFFICULTY_NAMES.EASY)
				NeedToGold = 0;
			// The silver threshold is 10 below gold and never below 0: a NeedToGold of 25 gives
			// 15. On EASY both are 0, so every score counts as gold.
			NeedToSilver = NeedToGold - deltaSilverGold;
            if (NeedToSilver < 0)
                NeedToSilver = 0;



            var Animators = GetComponentsInChildren<Animator>(true);
            // The animators are chosen by their order among the children, inactive ones included.
            SilverStar = Animators[1];
            GoldStar = Animators[2];
            GoldDuck=Animators[3];
            Count = GetComponentInChildren<Text>();
        }
        private void Start()
        {
            // A zero change only sets up the text and any star already earned at a score of 0.
            ChangeScore(0);
        }
        public void ChangeScore(int delta) {
            curentScore += delta;
            if (curentScore < 0)
                curentScore = 0;
            if (NeedToGold<=curentScore)
                GoldStar.enabled = true;
            if (NeedToSilver <= curentScore)
                SilverStar.enabled = true;
            // Only gains larger than 1 replay the duck animation.
            if (delta > 1) {
                GoldDuck.gameObject.SetActive(false);
                GoldDuck.gameObject.SetActive(true);
            }
            // The digits are spaced apart: 123 shows as "1  2  3".
            Count.text = string.Join("  ", curentScore.ToString().ToCharArray());
        }

        public int getCurenResult() {
			if (NeedToGold <= curentScore)
                return 2;
            if (NeedToSilver <= curentScore)
                return 1;
            return 0;
        }
    }
}
