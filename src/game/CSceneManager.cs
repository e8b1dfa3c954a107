using UnityEngine;
using UnityEngine.SceneManagement;

namespace game
{
	/// <summary>
	/// Scene changes. Lives in LoadMenuScene and stays across loads; a later copy removes itself.
	/// Through the loading scene, whose CLoadingScene starts the load of next_scene, follows its
	/// progress and lets the scene in.
	/// </summary>
	public class CSceneManager : MonoBehaviour {

		public static CSceneManager Instance { get; private set; }

		public string loading_scene = "LoadingScene";
		public string next_scene;

		private AsyncOperation loading;

		void Awake()
		{
			if (Instance && Instance != this)
			{
				Destroy(gameObject);
				return;
			}
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Goes to the named scene through the loading scene, or straight to it. A level scene,
		/// "Level_<n>", makes n the current level.
		/// </summary>
		public void moveToScene(string name, bool isThroughLoading = true)
		{
			next_scene = name;
			int level;
			if (name.StartsWith("Level_") && int.TryParse(name.Substring(6), out level))
				GameController.Current_level_number = level;
			SceneManager.LoadScene(isThroughLoading ? loading_scene : name);
		}

		/// <summary>
		/// Loads next_scene in the background; it waits for ActivateScene.
		/// </summary>
		public void StartLoading()
		{
			loading = SceneManager.LoadSceneAsync(next_scene);
			loading.allowSceneActivation = false;
		}

		public float getLoadProgress()
		{
			return loading.progress;
		}

		public void ActivateScene()
		{
			loading.allowSceneActivation = true;
		}
	}
}
