/*
 * Shows the end-of-level panel. It saves in-game awards when an awards instance exists and titles
 * the panel with the level name. It dims the medals that were not earned and stores the best medal
 * count for the level in the profile.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using game;

namespace MiniGame
{
    public class ResultPanel : MonoBehaviour
    {
        public Text title;
        public Text time_text;


        public void show() {
            gameObject.SetActive(true);
            if (CInGameAwards.Instance)
            {
                CInGameAwards.Instance.saveResults();
            }
            title.text = TextReplaceController.GetLevelName(GameController.Current_level_number);
            // The StarScore must sit under the same parent as this panel. Its result is 0, 1 or 2.
            int result = transform.parent.GetComponentInChildren<StarScore>().getCurenResult();
            if (result < 0)
                result = 0;


            Transform medals=transform.Find("medals");
            for (int i = 0; i < 3; i++) {
                // Medals above the result are dimmed: a result of 1 leaves medals 0 and 1 lit and
                // dims medal 2.
                if(i> result)
                    medals.GetChild(i).GetComponent<Image>().color = new Color(0f,0f,0f,0.25f);
            }

            string medalName = "level" + GameController.Current_level_number + "_medal";

            int medalCount = CProfileManager.getProperty(medalName);
            // The stored count is 1 to 3. It only ever rises, but the profile is saved on every
            // call.
            int curentCount = result + 1;
            if (curentCount <= 0)
                curentCount = 1;
            if (curentCount > medalCount) {
                CProfileManager.setProperty(medalName, curentCount);
            }
            CProfileManager.saveProfile();
        }
        
    }
}
