/*
 * Starts a dialog with this object's sprites and key, waiting until the game is no longer paused
 * before doing so.
 */
using UnityEngine;

namespace game
{
	public class InGameDialog : MonoBehaviour
	{
		public Sprite[] DialogSprites;
		public Sprite[] DialogImages;
		public string DialogKey;

		bool isDelaedStart = false;
		CDialog dialog; 

		public void StartInGameDialog ( CDialog _dialog)
		{
			dialog = _dialog;

			if(Time.timeScale == 0)
			{
				isDelaedStart = true;
				return;
			}


			dialog.MainStart( DialogSprites,DialogImages, DialogKey, true);
		}

		// Update is called once per frame
		void Update ()
		{

			if(!isDelaedStart)
				return;
			
			if(Time.timeScale == 0)
				return;

			isDelaedStart = false;

			// Runs on the first frame after a delayed request once time is running again.
			dialog.MainStart( DialogSprites,DialogImages, DialogKey, true);

		}
		
	}
}
