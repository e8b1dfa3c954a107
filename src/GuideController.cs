/*
 * Shows a paged guide for the active scene, one text per page, with a row of Loups images as page
 * markers. Start builds the text list from localized keys, hides unused markers and opens page
 * one; GoNext and GoPriv step through pages. While the object is enabled, game time is stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using game;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GuideController : MonoBehaviour
{

	public Text IndexText;
	public Text CurentText;
	public List<Image> Loups;
	public Color InactivColor;
	int curentIndex;
	List<string> texts = new List<string>(12);

	// Use this for initialization
	void Start ()
	{
		// The key is built from the scene name minus its "Scene_" prefix, e.g. "Scene_Forest"
		// gives "GForest_str_1", "GForest_str_2" and so on. Loading stops at the first returned
		// text that still contains the key, which marks a key with no text.
		string scene = SceneManager.GetActiveScene().name;
		const string scenePrefix = "Scene_";
		int start =  scenePrefix.Length ;
		string scene_name =  scene.Remove( 0, start );
		string str_Key = "G" + scene_name + "_str_";
		for( int i = 1; i <= Loups.Count; ++i )
		{
			string text = TextReplaceController.GetTextByKey( str_Key + i );
		if ( text.Contains( str_Key ) )
				break;
		
			texts.Add( text );
		}
		for( int i = texts.Count; i < Loups.Count; i++ )
		{
			Loups[i].gameObject.SetActive(false);
		}

		for( int i = 0; i < texts.Count; ++i )
			Loups[i].color = InactivColor;

		setCurentIndex(0);
	}
	
	public void OnOff()
	{
		gameObject.SetActive( !gameObject.activeSelf );
	}

	void OnEnable()
	{
		Time.timeScale = 0 ;
	}

	void OnDisable()
	{
		Time.timeScale = 1;
	}

	void setCurentIndex( int i )
	{
		if(i < 0)
			return;
		if(i >= texts.Count)
			return;

		// Out-of-range indexes returned above, so GoNext on the last page and GoPriv on the first
		// do nothing; the old marker is dimmed before the new one is lit.
		Loups[curentIndex].color = InactivColor;
		Loups[i].color = Color.white;
		curentIndex = i;

		CurentText.text = texts[i];
		// E.g. the second of five pages shows "2/5".
		IndexText.text = (i + 1).ToString() + '/' + texts.Count;
	}

	public void GoNext()
	{
		setCurentIndex( curentIndex + 1 );
	}

	public void GoPriv()
	{
		setCurentIndex( curentIndex - 1 );
	}
	// Update is called once per frame
	void Update ()
	{
	
	}
}
