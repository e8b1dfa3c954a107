using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// начало игры, ссылка на сцену идет из "LoadMenuScene"
/// пролистывать экран, можно только когда <SPACE>Skippable/SPACE<> в Logos.xml стоит в true
/// sprites ставить в Logos.xml : <Logo Name="" Show = "" Skippable = "" /> 
/// примечание : без <Logo                 => именное, то есть статив прописывается в UnityEditor
///                            <Logo Name= "" => спрайт прописывается в xml
// </summary>
namespace game
{
	/// <summary>
	/// Shows the logos listed in Logos.xml one by one, with fades, then opens the main menu.
	/// </summary>
	public class CLogoScene : MonoBehaviour {

		public Image mainImage;
		public string subDirName = "assets/";
		public string configName = "logos/Logos.xml";
		
		private float midleTime;
		private float curentTime;
		private bool curentSkippable;
		public float timeToHide = 1;

		public List<Sprite> Sprites;
		private List<int> Times;
		private List<bool> Skippables;

		private int curentIndex = -1;

		private Color fadeColor = new Color(1,1,1,0);
		
		// Use this for initialization
		void Start () {
			Sprites = new List<Sprite>();
			Times = new List<int>();
			Skippables = new List<bool>();

			if (File.Exists(subDirName + configName))
			{
				string configText;
				using(StreamReader sr = new StreamReader(subDirName + configName))
					configText = sr.ReadToEnd();
				
				XmlDocument config = new XmlDocument();
				// Clearing the resolver keeps the XML loader from fetching external resources.
				config.XmlResolver = null;
				Debug.Log(configText);
				config.LoadXml(configText);
				
				if (config.DocumentElement.Name == "Logos")
					foreach(XmlNode element in config.DocumentElement)
				{
					if (element.Name != "Logo") 			continue;
					// The attributes are read by position: path, then show time in milliseconds,
					// then the skippable flag. Their order in the XML matters.
					if (element.Attributes.Count < 3)	continue;
					
					var path = subDirName + element.Attributes[0].Value;
					if (!File.Exists(path)) 				continue;
					
					Sprites.Add(CommonIncludes.LoadNewSprite(path, 100));
					Times.Add(int.Parse(element.Attributes[1].Value));
					// Any value that starts with 't' counts as skippable.
					Skippables.Add(element.Attributes[2].Value[0] == 't');
				}
			}
			
			nextLogo();
			// The extra half second keeps the first logo on screen longer, so it starts from alpha
			// below zero.
			curentTime += 0.5f; // guaranted visible minimum pixels
		}

		private void nextLogo()
		{
			// Loaded sprites are destroyed after they are shown to free memory.
			if (curentIndex >= 0) 
				Destroy( Sprites[curentIndex] );

		    curentIndex++;

			if (curentIndex >= Sprites.Count) 
			{
				CSceneManager.Instance.moveToScene("MainMenuScene");
				return;
			}
			
			startLogo(curentIndex);
		}
		private void startLogo(int index)
		{
			mainImage.color = fadeColor;
			mainImage.sprite  = Sprites[index];
			curentSkippable   = Skippables[index];

			// время показа плюс время появления и скрытия
			curentTime  = Times[index] / 1000f + 2*timeToHide; 
			midleTime = curentTime / 2;
		}

		// Update is called once per frame
		void Update () 
		{
			if (Input.anyKeyDown && curentSkippable) 
				nextLogo ();

			curentTime -= Time.deltaTime;
			var color = fadeColor;
			// Alpha rises during the first half and falls during the second. It goes above 1 in
			// the middle hold, and the colour clamps it.
			color.a = (curentTime > midleTime ? midleTime * 2 - curentTime : curentTime) / timeToHide;

			mainImage.color = color;
			if (curentTime < 0)
				nextLogo ();
		}

	}
}
