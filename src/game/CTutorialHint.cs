using UnityEngine;

namespace game
{
	/// <summary>
	/// A tutorial hint on screen; the settings close every hint when hints are turned off, and a
	/// hint starts closed while they are off.
	/// </summary>
	public class CTutorialHint : MonoBehaviour {

		void Start()
		{
			if (CProfileManager.getCommonProperty("isShowHint") == 0)
				HintOff();
		}

		public void HintOff()
		{
			gameObject.SetActive(false);
		}
	}
}
