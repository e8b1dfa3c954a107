/*
 * Binds the settings panel's sliders and toggles to the common profile properties. OnEnable loads
 * the stored values into the controls. applySettings writes them back as integers from 0 to 100,
 * pushes the volumes to the sound manager, sets the cursor mode and turns off every tutorial hint
 * when hints are disabled. saveSettings persists the profile as a separate step. Two flags guard
 * the callbacks: isLoaded blocks applySettings while the controls are being filled, and
 * isChangeVideoMode stops Update's sync of the fullscreen toggle from flipping the screen mode.
 */
using UnityEngine;
using UnityEngine.UI;
using game;

namespace game {
	public class SettingsPanelControl : MonoBehaviour {

		public Slider soundSlider;
		public Slider musicSlider;
		public Toggle cursorButton;
		public Toggle full_screen_button;
		public Toggle hints_button;
		public Panel warningPanel;
		/// <summary>
		/// Setting Slider.value or Toggle.isOn raises their change events, so an applySettings
		/// hooked to them would otherwise write half-loaded values back.
		/// </summary>
		private bool isLoaded = false;

		private bool isChangeVideoMode;

		void OnEnable() {

			isChangeVideoMode = true;
			loadSettings();

			// When the resolution controller reports IsFailWindowed, the fullscreen toggle is
			// locked for this enable.
			if (CScreenResolutionController.Instance.IsFailWindowed)
				full_screen_button.interactable = false;

		}

		void Update()
		{
			isChangeVideoMode = false;

			// The toggle mirrors the real screen state each frame; the flag is false here, so if
			// changeVideoMode is wired to this toggle it returns at once and only user clicks flip
			// fullscreen.
			full_screen_button.isOn = Screen.fullScreen;

			isChangeVideoMode = true;

		}


		public void loadSettings() {
			isLoaded = false;

			// Stored volumes are integers out of 100; a stored 75 becomes a slider value of 0.75.
			soundSlider.value = CProfileManager.getCommonProperty("sound_volume") / 100f; 
			musicSlider.value = CProfileManager.getCommonProperty("music_volume") / 100f; 
			// Any nonzero stored value reads as on.
			cursorButton.isOn = CProfileManager.getCommonProperty("isSystemCursor") == 0 ? false : true;
			hints_button.isOn = CProfileManager.getCommonProperty("isShowHint") == 0 ? false : true;

			isLoaded = true;
		}


		public void applySettings() {
			if (!isLoaded)
				return;
			// The cast truncates, so a slider at 0.756 is stored as 75.
			CProfileManager.setCommonProperty("sound_volume", (int)(soundSlider.value * 100f));
			CProfileManager.setCommonProperty("music_volume", (int)(musicSlider.value * 100f));
			CProfileManager.setCommonProperty("isSystemCursor", cursorButton.isOn ? 1 : 0);
			CProfileManager.setCommonProperty("isShowHint", hints_button.isOn ? 1 : 0);
			CSoundManager.SetMusicVolume(musicSlider.value);
			CSoundManager.SetSoundVolume(soundSlider.value);
			GameController.setSystemCursor(cursorButton.isOn);

			if (!hints_button.isOn)
				allHintOff();

		}

		public void playExampleSound() {
			AudioSource source = gameObject.GetComponent<AudioSource>();
			// A preview that is already playing is not restarted; a new one plays at the sound
			// slider's volume.
			if (!source.isPlaying) {
				source.volume = soundSlider.value;
				source.Play();
				}
		}


		public void saveSettings() {
			CProfileManager.saveProfile();
		}

		public void changeVideoMode()
		{
			if (!isChangeVideoMode)
				return;

			// The flag is cleared while the mode changes, so a toggle callback raised during the
			// change is ignored.
			isChangeVideoMode = false;

			Screen.fullScreen = !Screen.fullScreen;

			isChangeVideoMode = true;
		}

		private void allHintOff() {
			CTutorialHint[] hints = FindObjectsOfType<CTutorialHint>();
			foreach (CTutorialHint hint in hints) {
				hint.HintOff();
			}
		}
	}
}
