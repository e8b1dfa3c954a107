using System.IO;
using UnityEngine;
using UnityEngine.UI;


namespace game
{
	public class CLogoChange : MonoBehaviour {

		private string configName = "assets/strings/Config.xml";
		private string subDirName = "assets/logos/";
		
		// Use this for initialization
		void Start () {
			LoadLogoSprite();
		}

		// ставим логотип компания или игры.  На самом деле его тут нету, логотип прописан в UI каждой сцены
		void LoadLogoSprite()
		{
			string LogoName = getLogoName(configName);
			
			// если логотипа в конфиге нет, то логотип не ставится
			if (!File.Exists(subDirName + LogoName))
				return;
			
			Image logo = GetComponent<Image>();
			logo.sprite = CommonIncludes.LoadNewSprite(subDirName + LogoName, 100.0f);
			logo.SetNativeSize ();
		}
		
		private string getLogoName(string configName)
		{
			// Every failure returns an empty string, which the caller then treats as a missing
			// file.
			if (!File.Exists(configName)) return string.Empty;
			
			string file = File.ReadAllText(configName);
			int start = file.IndexOf("InGameLogo Name");
			if (start < 0 ) return string.Empty;
			
			// Takes the text between the first pair of quotes after "InGameLogo Name". If there is
			// no quote, IndexOf gives -1 and start becomes 0, so this check never catches it.
			start = file.IndexOf('"',start) + 1;
			if (start < 0) return string.Empty;
			
			int length = file.IndexOf('"',start) - start;
			if(length < 0) return string.Empty;
			
			return file.Substring(start,length);			
		}
	}
}
