/*
 * Pauses time-scaled play when the panel starts and fills its episode, level and goal texts from
 * the current level number and the level config's objectives. ClosePanel hides the panel and hands
 * the level config's dialog data to the parent CDialog.
 */
using UnityEngine;
using UnityEngine.UI;
using game;
using System.Collections.Generic;

public class StartPanel : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// A timeScale of zero stops time-scaled updates until some other code resets it.
		Time.timeScale = 0;
		Transform parent = transform.Find("content");
		int episodeNumber = GameController.Current_level_number;
		parent.Find("Episode").GetComponent<Text>().text = TextReplaceController.GetTextWithParameter("Episode", episodeNumber);
		parent.Find("Level_text").GetComponent<Text>().text = TextReplaceController.GetTextThroughParameter<int>("ToLevelString", episodeNumber);


		Transform goals_parent = parent.Find("Goals");
		List<game.CObective> objectives = CLevelConfig.Instance.objectives;

		int i = 0;
		int j = 0;
		// j counts only children whose names contain "goal", so objectives fill goal texts in
		// child order; with three goal children and two objectives, the third is hidden.
		for (i = 0; i < goals_parent.childCount; i++) {
			Transform child = goals_parent.GetChild(i);
			if (!child.name.Contains("goal"))
				continue;
			if (objectives.Count > j) {
				// Four-space runs are stripped from the text key before the lookup.
				child.GetComponent<Text>().text = TextReplaceController.GetTextWithParameter(objectives[j].dict_text.Replace("    ", string.Empty), objectives[j].need_count);
			} else {
				child.gameObject.SetActive(false);
			}
			j++;
		}
	}	
	public void ClosePanel() {
		gameObject.SetActive(false);
		transform.parent.GetComponent<CDialog>().MainStart(CLevelConfig.Instance.DialogSprites, CLevelConfig.Instance.DialogImage, CLevelConfig.Instance.dialog_key, CLevelConfig.Instance.dialog_left_first);
	}
}
