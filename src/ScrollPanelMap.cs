using UnityEngine;
using UnityEngine.UI;

public class ScrollPanelMap : MonoBehaviour {

	private string levelKey;

	/// <summary>
	/// Shows the panel and fills it from the localized keys key_name and key_text; needs children
	/// named Header and Text.
	/// </summary>
	public void SetText(string key)
	{
		levelKey = key;
		gameObject.SetActive(true);
		Text Name = transform.Find ("Header").GetComponent<Text>();
		Text Text = transform.Find ("Text").GetComponent<Text>();
		Name.text = game.TextReplaceController.GetTextByKey(key + "_name");
		Text.text = game.TextReplaceController.GetTextByKey(key + "_text");

	}

	/// <summary>
	/// Goes to the level of the shown key (Level1 is the scene Level_1) through the loading scene.
	/// </summary>
	public void Play()
	{
		game.CSceneManager.Instance.moveToScene(levelKey.Replace("Level", "Level_"));
	}
}
