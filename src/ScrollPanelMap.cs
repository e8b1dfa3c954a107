using UnityEngine;
using UnityEngine.UI;

public class ScrollPanelMap : MonoBehaviour {

	/// <summary>
	/// Shows the panel and fills it from the localized keys key_name and key_text; needs children
	/// named Header and Text.
	/// </summary>
	public void SetText(string key)
	{
		gameObject.SetActive(true);
		Text Name = transform.Find ("Header").GetComponent<Text>();
		Text Text = transform.Find ("Text").GetComponent<Text>();
		Name.text = game.TextReplaceController.GetTextByKey(key + "_name");
		Text.text = game.TextReplaceController.GetTextByKey(key + "_text");

	}
}
