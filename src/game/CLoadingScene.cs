/*
 * Runs the loading screen: it sets the captions from whether the next scene name contains "evel",
 * then starts loading through CSceneManager. It fills the progress bar at the measured loading
 * rate and waits a fixed minimum time before activating the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace game {  
	public class CLoadingScene : MonoBehaviour {

		// level progress
		public Image progress;
		// level heroine
		public Sprite HeroineSprite;
		// level预告
		public Image Photo;
		public Text Name;
		public Text QuoteText;

		public float max_timer = 3;
		private float amountSpeed = 1.0f;

		// Use this for initialization
		void Start () {
			// 根据关卡切换背景
			var isLevel = CSceneManager.Instance.next_scene.Contains("evel");
			ChooseCurentImage (isLevel);
			// Resets the time scale so that the Time.deltaTime used in the fill advances at normal
			// speed.
			Time.timeScale = 1;
			StartCoroutine(Load(false));
		}
		
		private IEnumerator Load( bool isLevel)
		{
			progress.transform.GetChild(0).gameObject.SetActive(false);
			CSceneManager.Instance.StartLoading ();

			// Backdating the start by 0.2 s keeps the first rate division from using a near-zero
			// elapsed time.
			float startTime = Time.time - 0.2f;
			// Activation waits at least 5.4 s from this point, even if loading finishes sooner.
			float trainPassOnceTime = Time.time + 5.4f;
			progress.fillAmount = 0;
			while (progress.fillAmount < 1) 
			{
				yield return null;
				// The rate is progress divided by elapsed time; for example 0.5 after 1 s fills
				// 0.5 per second.
				amountSpeed = CSceneManager.Instance.getLoadProgress () / (Time.time - startTime);
				progress.fillAmount += amountSpeed * Time.deltaTime;
			}
			progress.fillAmount = 1;

			while (trainPassOnceTime > Time.time) {
				yield return null;
			}
			
			if (isLevel) 
			{
				progress.transform.GetChild (0).gameObject.SetActive(true);
				while (!Input.anyKey) 
				{
					yield return null;
				}
			}
			
			CSceneManager.Instance.ActivateScene ();
		}

		private void ChooseCurentImage(bool isLevel)
		{
			if (isLevel)
			{
				transform.Find("Line").gameObject.SetActive(false);
				// Level scenes show the level's name and its quote; other scenes hide the caption
				// block.
				Name.text = TextReplaceController.GetLevelName(GameController.Current_level_number);
				QuoteText.text = TextReplaceController.GetTextThroughParameter("ToLevelString", GameController.Current_level_number);
			} 
			else 
				Name.transform.parent.gameObject.SetActive(false);
		}		

	}
}
