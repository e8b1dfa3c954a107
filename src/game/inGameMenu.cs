/*
 * Runs the in-game pause menu, pausing time and all sounds while it is enabled. showSimplePanel
 * asks for confirmation with a localized title and disables the menu buttons. Its yes button then
 * calls moveToScene, which picks the next scene from the button name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace game
{
	public class InGameMenu : MonoBehaviour
	{

		// Use this for initialization
		void Start ()
		{
		}

		void Awake ()
		{

		}

		//дизаблит все кнопки в списке кнопок сцены
		public void SetButtonsInteractible(bool isOn){
			Button[] allButtons = transform.Find("buttons").GetComponentsInChildren<Button>();
			foreach(Button button in allButtons){
				button.interactable = isOn;
			}
		}

		public void showSimplePanel(string scene_name){
			SetButtonsInteractible(false);
			//показать панель с соответствующим названием
			Transform panelTrans = transform.Find("simple_panel");
			panelTrans.Find("title").GetComponent<Text>().text = TextReplaceController.GetTextByKey(scene_name + "_title");

			panelTrans.GetComponent<Panel>().Open();
			Button.ButtonClickedEvent yes_clicked = panelTrans.Find("yes_button").GetComponent<Button>().onClick;
			// Old listeners are removed first, so the yes button only goes to the last requested
			// scene.
			yes_clicked.RemoveAllListeners();
			yes_clicked.AddListener(()=>moveToScene( scene_name ));
		}
		
		public void moveToScene(string button_name)
		{
			// Before any scene change, the scene to load after a cutscene is set to the map.
			CProfileManager.SetString( "AfterCartooneScene", "MapScene");

			// "continue_button" goes to the level's next cutscene when one is set, "Restart"
			// reloads the active scene, and any other name is loaded as a scene name.
			if ( button_name == "continue_button" )
			{
				if(CLevelConfig.Instance && CLevelConfig.Instance.next_cartoon != string.Empty)
					CSceneManager.Instance.moveToScene( CLevelConfig.Instance.next_cartoon, false );
				else
					// Если следущей катсцены нет, то переход к карте
					CSceneManager.Instance.moveToScene( "MapScene", false );

			}
			// Переход к перезапуску катсцены или карте
			else if ( button_name == "Restart")
				CSceneManager.Instance.moveToScene( SceneManager.GetActiveScene().name, false );
			else CSceneManager.Instance.moveToScene( button_name, false );
		}
		#region Control visibility
		void OnEnable ()
		{
			CSoundManager.SetAllSoundPause( true );
			Time.timeScale = 0 ;
		}

		void OnDisable ()
		{
			CSoundManager.SetAllSoundPause( false );	
			Time.timeScale = 1 ;
		}
		#endregion
	}
	
}
