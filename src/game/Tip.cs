/*
 * Awake places the child Text components named Name, Text and Result into slots 0 to 2, inactive
 * children included, and then hides the tip. setText copies strings into those slots in that
 * order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game {
	public class Tip : MonoBehaviour {
		private Text[] texts;

		void Awake() {
			texts = new Text[3];
			Text[] txs = gameObject.GetComponentsInChildren<Text>(true);
			foreach (Text text in txs) {
				if (text.name == "Name")
					texts[0] = text;
				if (text.name == "Text")
					texts[1] = text;
				if (text.name == "Result")
					texts[2] = text;
			}
			gameObject.SetActive(false);
		}

		internal void setText(string[] tipText) {
			// tipText needs at least three entries; a slot whose child was not found stays null.
			for (int i = 0; i < texts.Length; i++) {
				texts[i].text = tipText[i];
			}
		}
	}
}
