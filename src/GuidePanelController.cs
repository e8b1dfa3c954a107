/*
 * Browses per-level guide pages, each with a screenshot, task text and strategy text. The levels
 * are shown in groups of as many labels as the list holds. A level is picked with setCurentIndex,
 * which switches the group if needed, moves the pointer, relabels and loads that level's page.
 * Indexes 0–44 are the standard levels 1–45, and 45 and up are the collection levels 1001 and up.
 */
using UnityEngine;
using UnityEngine.UI;
using game;

public class GuidePanelController : MonoBehaviour
{
	public Transform Strings;
	public AudioClip BookClip;
	AudioSource audioSource;

	int ColectionLevelCount;
	int StandartLevelCount = 45;
	Text[] Texts;
	Text CurentLevel;
	Text GuideTasks;
	Text GuideStrings;
	Image ScreenImage;
	RectTransform PointerTransform;
	int TextsLength;
	int AllCount;
	/// <summary>
	/// The start value differs from any real index, so the first setCurentIndex call is never
	/// skipped as a repeat.
	/// </summary>
	int curtentIndex = 10000;
	int groupIndex = -1;
	string Level = "Level"; // как слово в панели

	void Start ()
	{
		audioSource = gameObject.AddComponent<AudioSource>();
		// The second set (levels above 1000) mirrors the first and counts while it is played.
		if (GameController.Current_level_number > 1000)
			ColectionLevelCount = StandartLevelCount;
		AllCount = StandartLevelCount + ColectionLevelCount;

		CurentLevel = transform.Find( "CurentLevel" ).GetComponent<Text>();
		ScreenImage = transform.Find( "ScreenImage" ).GetComponent<Image>();
		GuideTasks = Strings.Find( "task_body" ).GetComponent<Text>();
		GuideStrings = Strings.Find( "strategy_body" ).GetComponent<Text>();

		Transform Levels = transform.Find("Levels");
		Texts = Levels.GetComponentsInChildren<Text>();
		PointerTransform = Levels.Find("Pointer").GetComponent<RectTransform>();
		ButtoUp = Levels.Find("ButtonUP").GetComponent<Button>();
		ButtonDown = Levels.Find("ButtonDown").GetComponent<Button>();
		
		// The pointer position from before the first selection is kept so it can be put back after
		// it.
		Vector2 vlast = PointerTransform.anchoredPosition;

		TextsLength = Texts.Length;
		ScrollbarVertical = GetComponentInChildren<ScrollRect>().verticalScrollbar;

		Level = TextReplaceController.GetTextWithParameter(Level, string.Empty);
		
		if ( CLevelController.Instance )
		{
			Levels.gameObject.SetActive(false);			
			int next_level = GameController.Current_level_number;
			// Maps a level number to a list index, e.g. level 1003 gives 1003 - 1001 + 45 = 47,
			// and level 12 gives 11.
			next_level = next_level > 1000 ? next_level - 1001 + StandartLevelCount : next_level - 1;
			setCurentIndex( next_level);
		}
		else
		{
			setCurentIndex(0);
		}
		PointerTransform.anchoredPosition = vlast;
	}

	void setCurentIndex(int newIndex)
	{
		if(newIndex < 0)
			return;
		if(newIndex >= AllCount)
			return;
		if(curtentIndex == newIndex)
			return;

		// E.g. with 10 labels, index 47 falls in group 4 and sits on label 7.
		setGroupIndex(newIndex / TextsLength);

		PointerTransform.anchoredPosition = Texts[newIndex%TextsLength].rectTransform.anchoredPosition;
		CurentLevel.text = Texts[newIndex%TextsLength].text;
		// The previous label is set back to black before the new one is highlighted.
		Texts[curtentIndex%TextsLength].color = Color.black;
		Texts[newIndex%TextsLength].color = Color.cyan;

		SetLoadedSprite( newIndex);
	
		curtentIndex = newIndex;

		CSoundManager.StartSound(this, audioSource, BookClip);
		ScrollbarVertical.value = 1;
	}

	void  SetLoadedSprite(int index)
	{
		// Turns an index back into a level number, which names both the sprite resource and the
		// text parameter, e.g. 47 gives 1000 + 47 % 45 + 1 = 1003, and 11 gives 12.
		string currentString = ( ( index / StandartLevelCount > 0 ?  1000 : 0 ) + index % StandartLevelCount + 1).ToString();
		Sprite currentSprite = ScreenImage.sprite;
		ScreenImage.sprite = Resources.Load<Sprite>(currentString);

		// The old sprite is unloaded only after the new one has replaced it on the image.
		if(currentSprite)
			Resources.UnloadAsset( currentSprite );

		GuideTasks.text = TextReplaceController.GetTextThroughParameter("ToGuideTask", currentString);
		GuideStrings.text = TextReplaceController.GetTextThroughParameter("ToGuideString", currentString);
	}

	void setGroupIndex(int v)
	{
		if(v == groupIndex)
			return;
		// Moves the pointer off screen so it does not mark a label in a group that lacks the
		// selection; setCurentIndex puts it back on a label.
		PointerTransform.anchoredPosition = new Vector2(float.MaxValue ,0);
		groupIndex = v; 
		renameAllTexts();
	}

	void renameAllTexts()
	{
		int i = groupIndex * TextsLength;
		for(int j = 0; j < TextsLength; j++)
		{
			// E.g. group 4 with 10 labels covers indexes 40–49 and reads "Level41" to "Level45",
			// then "LevelB1" to "LevelB5", using the localized word for Level.
			Texts[j].text = Level + ( i / StandartLevelCount > 0 ? "B" : string.Empty) + (i % StandartLevelCount + 1).ToString();
			i++;
		}
	}

	public void SetActivIndexByCurentGroup(int i)
	{
		setCurentIndex(i + groupIndex * TextsLength);
	}

	Button ButtoUp;
	Button ButtonDown;
	public void moveGroup(int to)
	{
		int newIndex = groupIndex + to;
		if(newIndex < 0)
			return;
		// Rounded up, so the last partial group can be scrolled to.
		if(newIndex >= (AllCount + TextsLength - 1) / TextsLength)
			return;

		// Up and down buttons are enabled only while a further group exists in that direction.
		ButtoUp.interactable = newIndex -1 >= 0 ;
		ButtonDown.interactable = newIndex + 1 < (AllCount + TextsLength - 1) / TextsLength ;

		setGroupIndex(newIndex);
	}
	
	Scrollbar ScrollbarVertical;
}
