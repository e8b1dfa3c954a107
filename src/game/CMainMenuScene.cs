using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace game
{   
	public class CMainMenuScene : MonoBehaviour {

		public Text playerName;
		
		#region Panels
		
		[SerializeField]
		private Panel collection_close_panel;

		[SerializeField]
		private Panel game_mode_panel;

        #endregion
            
        public void QuitGame()
		{
			Application.Quit();
		}
		
		public void MoveToMapSceneCollection()
		{//коллекционный режим
			// Collection mode unlocks after level 61 has at least one medal.
			var property = CProfileManager.getProperty ("level61_medal");//если нет прогресса, уведомить, что для этого надо пройти игру
			
			if (property <= 0 && !GameController.isGamePlayCheats) 
			{ 
				collection_close_panel.Open();
				return;
			}

			// 1001 marks collection mode for the map.
			GameController.Current_level_number = 1001;
			MoveToMapScene();
		}

		public void MoveToMapSceneStandart()
		{
			GameController.Current_level_number = 1;
			MoveToMapScene();
		}

		public void MoveToMapScene()
		{
		    var prop = CProfileManager.getProperty("Map_Dialog");

			// The first time the cartoon plays and then continues to MapScene; the flag set here
			// sends later games straight to MapScene.
			if (prop <= 0) 
			{
				CProfileManager.SetString("AfterCartooneScene","MapScene");	
				CProfileManager.setProperty("Map_Dialog", 1);
				CProfileManager.saveProfile();
				CSceneManager.Instance.moveToScene("cartoon_1");
			}
			else
				CSceneManager.Instance.moveToScene("MapScene");
		}        

		public void MoveToAllCartoonScene() 
		{
			CProfileManager.SetString("AfterCartooneScene","MainMenuScene");
			CSceneManager.Instance.moveToScene("AllCartoon");
		}
	}
}
