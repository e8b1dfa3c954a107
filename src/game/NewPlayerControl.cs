/*
 * Manages the menu of up to textFields.Count player profiles, their names and difficulty. Names
 * are stored under "PlayerName0", "PlayerName1" and so on, and the last chosen name under
 * "last_player_name". Start loads the names, drops profiles that fail their check, and loads the
 * last player, opening the create panel when there is none. The create, delete and select actions
 * keep the stored keys, the name fields, the highlight on the active entry and the loaded profile
 * in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using game;
using System;

namespace game{
	public class NewPlayerControl : MonoBehaviour
	{
		public List<Text> textFields;

		readonly string key = "PlayerName";
		/// <summary>
		/// Stored as the last player name when no player exists; SafetyLoadProfile opens the create
		/// panel when it sees this value.
		/// </summary>
		readonly string defaultValue ="%#$!";
		List<string> playersNames;

		int activeIndex;
		public CMainMenuScene main;
		Panel self;

		public Panel deletePanel;

		public Panel createPanel;
		public Button createPanelCanselButton;
		public Button createPanelOkButton;

		public Panel mesagePanel;
		public InputField inputField;
		public Text messageField;

		public List<Toggle> modeButtons;
		public Text playerNameOnButton;

		bool ignoreSaveDifficulty = false;
		void OnEnable()
		{
			self = GetComponent<Panel>();

			inputField.text = string.Empty;


			// проверка если заполенны имена
			string last = CProfileManager.GetString( "last_player_name" );
			// The list is still null on the first enable, because OnEnable runs before Start has
			// loaded the names.
			if(playersNames != null)
			{
				FindActiveIndex(last);

				// можно ли создать нового пользователяa
				Button CreateButton = transform.Find("Buttons").Find("Create_button").GetComponent<Button>();	
				CreateButton.interactable = playersNames.Count < textFields.Count;
			}

			
		}

		// Use this for initialization
		void Start () 
		{
			Panel play = gameObject.GetComponent<Panel>();
			play.Open();			

			// можно ли создать нового пользователяa
			Button CreateButton = transform.Find("Buttons").Find("Create_button").GetComponent<Button>();	
			// Runs whenever this panel's buttons are switched back on, so the Create button
			// follows the free slot count and is not simply enabled.
			play.SetCustomButtonInteraction.AddListener(()=>CreateButton.interactable = playersNames.Count < textFields.Count );

			LoadPlayersName();

			// разрешенные строки в имени профиля
			var UserNameAcceptedChars = TextReplaceController.GetTextByKey("UserNameAcceptedChars");
			inputField.onValidateInput += (string input, int charIndex, char addedChar )=>
			{
				//char 'l' looks like 'I' 
				if( addedChar == 'l')
					addedChar = 'I';
				// A character not in the localized list is turned into '\0', which keeps the
				// InputField from adding it.
				return UserNameAcceptedChars.IndexOf( addedChar ) >= 0 ?  addedChar : '\0' ;
			};

			transform.localPosition = new Vector3();

			// Loading the names must come first, as SafetyLoadProfile searches the loaded list.
			string current = CProfileManager.GetString( "last_player_name",defaultValue );

			bool trueLoad = SafetyLoadProfile( current );

			if (playersNames.Count > 0)
				SelectActivePlayer( false );		

			// close playe panel if unity start first time
			if ( trueLoad && play.IsCurrent)
				play.Close();

			ReloadPlayerName();
		}
		public void ReloadPlayerName()
		{
			string name = CProfileManager.getCurrentProfileName();
			// With no players left, the greeting shows an empty name.
			if(playersNames.Count <= 0)
				name = string.Empty;

			playerNameOnButton.text = TextReplaceController.GetTextWithParameter("MainMenu_WelcomeTxt" , name);
		}

		bool SafetyLoadProfile( string  profileName)
		{
			bool res = TryLoadProfile( profileName );
			GameController.setSystemCursor( CProfileManager.getCommonProperty("isSystemCursor") == 1 );
			
			if(defaultValue == profileName)
			{
				mesagePanel.Close();
				ActivateCreatePanel(true);
			}

			FindActiveIndex(profileName);
			// A name not in the list leaves activeIndex at the list count, so the first entry is
			// chosen.
			if(activeIndex >= playersNames.Count)
			{
				SetActiveIndex(0);
			}

			// ReLoad Sound
			CSoundManager.SetMusicVolume( CProfileManager.getCommonProperty( "music_volume" )/100f );
			CSoundManager.SetSoundVolume( CProfileManager.getCommonProperty( "sound_volume" )/100f );

			SetActivModeButtons( (int)CProfileManager.CurrentProfileDifficulty );

			return res;
		}

		void LoadPlayersName()
		{
			playersNames = new List<string>();

			var needRemoveSb = new System.Text.StringBuilder();
			int needRemoveCount = 0;

			// Reading stops at the first missing key, so only keys numbered without a gap from 0
			// are found.
			for(int i = 0; CProfileManager.HasKey(key + i) ; i++)
			{
				string name = CProfileManager.GetString(key + i);

				if( CProfileManager.checkProfile(name) == PROFILE_GROOVY._OK )
				{
					playersNames.Add( name );
				}
				else
				{
					needRemoveCount++;


					needRemoveSb.Append(", ");
					needRemoveSb.Append(name);
					CProfileManager.deleteProfile( name );
				}
			}

			if(needRemoveCount != 0)
			{
				// Cuts the leading ", " so two removed profiles "a" and "b" are listed as "a, b".
				needRemoveSb.Remove(0, 2);
				var mes = needRemoveCount > 1 ? "ErrorSaveGameMessageSeveral" : "ErrorSaveGameMessageSingle";
					ActivateMessagePanel( mes, needRemoveSb.ToString() );
			}

			// Pulls a remembered index back onto the last remaining name after profiles were
			// dropped.
			if(activeIndex >= playersNames.Count && activeIndex > 0 )
			{
				SetActiveIndex( playersNames.Count - 1);
			}

			if(activeIndex < 0 )
			{
				activeIndex = 0;
			}

			FillPlayersName();


			Button b = transform.Find("Buttons").Find("Create_button").GetComponent<Button>();
			b.interactable = playersNames.Count < textFields.Count;
		}

		void FindActiveIndex( string searchName )
		{
			for( int i = 0 ; i < playersNames.Count ; i++)
			{
				if( playersNames[i] == searchName )
				{
					SetActiveIndex(i);
					return;
				}

			}

			// Not found points past the names, at the free slot; SetActiveIndex ignores this when
			// every field is taken.
			SetActiveIndex(playersNames.Count);
		}

		void SetActiveIndex(int index)
		{
			// Indexes past the fields are ignored and leave the highlight where it was.
			if( index >= textFields.Count)
				return;

			// The highlight is the Image on the parent of each name field; the old one is turned
			// off before the new one is turned on.
			textFields[activeIndex].transform.parent.GetComponent<Image>().enabled = false;
			activeIndex = index;
			textFields[activeIndex].transform.parent.GetComponent<Image>().enabled = true;
		}

		void FillPlayersName()
		{
			for(int i = 0; i < playersNames.Count ; i++)
			{
				// Rewrites the keys from 0 without gaps, so a deletion moves later names down one
				// place, and clears keys up to the field count.
				CProfileManager.DeleteKey(key + i);
				textFields[i].text = playersNames[i];
				CProfileManager.SetString(key + i , playersNames[i] );
			}

			for(int i = playersNames.Count; i < textFields.Count ; i++)
			{
				CProfileManager.DeleteKey(key + i);
				textFields[i].text = string.Empty;
			}
			CProfileManager.saveProfile();
		}
		
		public void ButtonClick(Button b)
		{
			if(!self.IsCurrent)
				return;
			// The index comes from the button name between parentheses, e.g. "Slot (3)" splits
			// into "Slot ", "3" and "", giving 3; a free slot moves to the last existing player.
			int index = int.Parse( b.name.Split('(' , ')')[1] );
			if( index >= playersNames.Count)
				index = playersNames.Count - 1;
			SetActiveIndex( index );
		}

		public void ActivateCreatePanelIfNeeded()
		{
			ActivateCreatePanel( playersNames.Count <= 0 );
		}

		public void ActivateCreatePanel(bool isActivate)
		{
			if(isActivate)
			{
				createPanel.Open();
				inputField.text = string.Empty;
				inputField.ActivateInputField();
				createPanelCanselButton.interactable = (playersNames.Count > 0);
				// With no players the panel cannot be left by Escape or by Cancel, so a player has
				// to be created.
				createPanel.IsIgnoreEsc = (playersNames.Count <= 0);
				OnTextChange();
			} 
			else
			{
				createPanel.IsIgnoreEsc = false;
				createPanel.Close();
			}
		}

		public void OnTextChange()
		{
			createPanelOkButton.interactable = inputField.text.Length > 0;
			// если такой профиль есть
			for(int i = 0; i < playersNames.Count ; i++)
			{
				// The name check ignores case, so "Anna" is refused when "anna" exists.
				if( playersNames[i].ToLower() == inputField.text.ToLower() )
				{
					createPanelOkButton.interactable = false;
				}
			}
		}
		
		public void CreateNewPlayer()
		{
			string name = inputField.text;
			if(name == string.Empty || playersNames.Contains(name))
				return;
			
			if(playersNames.Count < textFields.Count)
			{
				// The highlight moves to the free slot before the name is added there.
				SetActiveIndex( playersNames.Count );
				playersNames.Add( name );
				FillPlayersName();

				CProfileManager.createProfile( name );
				CProfileManager.SetString( "last_player_name" , name );

				SelectActivePlayer(false);
			}

			ActivateCreatePanel(false);
			inputField.text = string.Empty;
		}

		public void DeleteActivePlayer()
		{
			if(activeIndex >= playersNames.Count)
				return;

			string delName = playersNames[activeIndex];
			playersNames.RemoveAt(activeIndex);
			// Removing the last entry moves the highlight back one place.
			if(activeIndex >= playersNames.Count && playersNames.Count > 0)
			{
				SetActiveIndex( activeIndex - 1);
			}
			FillPlayersName();

			CProfileManager.deleteProfile( delName );
			if (playersNames.Count > 0)
			{
				SelectActivePlayer( false );	
				Button b = transform.Find("Buttons").Find("Create_button").GetComponent<Button>();	
				b.interactable = playersNames.Count < textFields.Count;
			}
			else 
			{
				// With no players left, the stored last name becomes the default value so the next
				// start opens the create panel.
				CProfileManager.SetString( "last_player_name" , defaultValue );
				CProfileManager.saveProfile();
				playerNameOnButton.text = string.Empty;
				ActivateCreatePanel( true );
			}
		}
		public void SelectActivePlayer( bool need_close_panel = true)
		{
			if(activeIndex >= playersNames.Count)
				return;
			string name = playersNames[activeIndex];

			// A profile that cannot be loaded is deleted from the list and storage.
			if(!SafetyLoadProfile(name ))
			{
				DeleteActivePlayer();
			}

			if ( need_close_panel )
				GetComponent<Panel>().Close();
			
			ReloadPlayerName();
		}
		public void ClosePanel()
		{
			GetComponent<Panel>().Close();
		}
		public void ActivateMessagePanel(string mesage, string param = "")
		{
			mesagePanel.Open();
			if(param == string.Empty)
				messageField.text = TextReplaceController.GetTextByKey(mesage);
			else
				messageField.text = TextReplaceController.GetTextWithParameter(mesage, param);

		}

		bool TryLoadProfile(string name)
		{
			READ_PROFILE_RESULT res = CProfileManager.loadProfile( name );
			
			switch(res)
			{
				// A bad hash or a missing file deletes the profile and forgets the last player;
				// any other result records this name as the last player.
				case READ_PROFILE_RESULT.HASH_DOES_NOT_MATCH :
				case READ_PROFILE_RESULT.FILE_NOT_FOUND :
					CProfileManager.deleteProfile( name );
					CProfileManager.DeleteKey( "last_player_name" );
					return false;
				default:
					CProfileManager.SetString( "last_player_name" , name );
					CProfileManager.saveProfile();
					return true;
			}
			
		}

		public void SetActivModeButttonsCurentDifficulty()
		{
			SetActivModeButtons( (int)CProfileManager.CurrentProfileDifficulty );
		}

		void SetActivModeButtons( int index )
		{
			// Set while the toggles are synced, so ReSetDifficulty and ReSetDifficultyByButtons
			// return early if changing isOn calls them.
			ignoreSaveDifficulty = true;
			modeButtons[index].isOn = true;
			for(int i = 0; i < modeButtons.Count; i++)
			{
				if( index != i )
					modeButtons[i].isOn = false;
			}
			ignoreSaveDifficulty = false;
		}

		public	void ReSetDifficulty( int difficulty )
		{
			if(ignoreSaveDifficulty)
				return;

			CProfileManager.CurrentProfileDifficulty = (DIFFICULTY_NAMES)difficulty;
			CProfileManager.saveProfile();

			// With one player there is no other profile to choose, so picking a difficulty also
			// closes the menu.
			if(playersNames.Count == 1)
				ClosePanel();
		}

		public void ReSetDifficultyByButtons()
		{
			if(ignoreSaveDifficulty)
				return;

			// The first toggle that is on gives the difficulty; if none is on, difficulty 0 is
			// saved.
			int index = 0;
			for(int i = 0; i < modeButtons.Count; i++)
			{
				if(modeButtons[i].isOn)
				{
					index = i;
					break;
				}
			}
			CProfileManager.CurrentProfileDifficulty = (DIFFICULTY_NAMES)index;
			CProfileManager.saveProfile();
		}
	}

}
