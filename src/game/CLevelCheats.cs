using UnityEngine;

namespace game
{
	// Скрипт чит-функций
	public class CLevelCheats : MonoBehaviour {

		public Sprite[] cheatsResources; // три вида ресурсов для добавления по нажатию на цифровые клавиши

		private ResourceList addCheatRes;
		
		// Use this for initialization
		void Start ()
		{
			// Stays only with cheats enabled or on level 0. Destroy takes effect at the end of the
			// frame, so the rest of Start still runs.
			bool isNeeded = GameController.isGamePlayCheats || GameController.Current_level_number == 0;
			if (!isNeeded) Destroy(this);

			addCheatRes = new ResourceList(); 
		}
		
		// Update is called once per frame
		void Update ()
		{
			for (int i = 0; i < cheatsResources.Length; i++) 
			{
				Sprite res = cheatsResources[i];
				// Keys 1, 2, 3 and so on map to cheatsResources by index, adding 50 each.
				if (Input.GetKeyUp(KeyCode.Alpha1 + i))
					addCheatRes.AddResource(res, 50);
			}
			
			if (!addCheatRes.IsEmpty()) 
			{
				CLevelController.Instance.AddResource (addCheatRes);
				// The added amounts are cleared so they are not re-sent every frame.
				addCheatRes.RemovePositiveValues ();
			}
			if (Input.GetKeyUp(KeyCode.C))
			{//очистка сохраненных прогрессов
				CProfileManager.deleteAllProperty ();
				CProfileManager.saveProfile ();
			}
			if (Input.GetKeyUp(KeyCode.KeypadEnter))
				CLevelController.Instance.SetLevelComplete();
			
			if (Input.GetKeyUp(KeyCode.Alpha0))
			{//при ресайзинге был баг с отвязкой BG canvas
				Camera.SetupCurrent (GameObject.Find ("Main Camera").GetComponent<Camera> ());		
				GameObject.Find("BG Camera").GetComponent<Camera>().enabled = false;
				GameObject.Find("BG Camera").GetComponent<Camera>().enabled = true;
			}
			if (Input.GetKeyUp (KeyCode.KeypadPlus)) 
			{
				// Keypad plus and minus double or halve the time scale, with no limit.
				Time.timeScale *= 2f;
			}
			if (Input.GetKeyUp (KeyCode.KeypadMinus)) 
			{
				Time.timeScale /= 2f;
			}			
		}
	}
}
