using UnityEngine;

namespace game
{
	/// <summary>
	/// A tutorial hint on screen; the settings close every hint when hints are turned off.
	/// </summary>
	public class CTutorialHint : MonoBehaviour {

		public void HintOff()
		{
			gameObject.SetActive(false);
		}
	}
}
