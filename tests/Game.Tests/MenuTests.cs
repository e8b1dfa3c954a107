/*
 * Drives the game's start, menu, profile, settings, cartoon, map and guide scenes through Host and
 * checks what each shows. Objects are found by hierarchy paths built from the constants below, and
 * input is sent with clicks, typed text and key presses. Most tests begin with MainMenu,
 * MenuWithPlayer or MapAfterPlaying. Restart keeps the profiles directory across Host.Reset, so
 * files saved in one run are read by the next; several tests rely on this to check persistence.
 * The class is in the xUnit "engine" collection, so it does not run in parallel with other tests
 * in that collection while scenes, Time.timeScale, the cursor and static controller fields are in
 * use.
 */
using System.IO;
using System.Reflection;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start, the menus and the map.</summary>
    [Collection("engine")]
    public class MenuTests
    {
        /// <summary>
        /// Players and Settings are built from Menu, so renaming the main menu object changes only
        /// this string.
        /// </summary>
        const string Menu = "Canvas/MainMenu";
        const string Players = Menu + "/PlayersPanel";
        const string Settings = Menu + "/SettingsPanel";
        const string Guide = "Canvas_UI/GuidePanel";
        /// <summary>
        /// Ends with a slash so that a child name such as "task_body" can be appended directly.
        /// </summary>
        const string Strings = Guide + "/Scroll View/Strings/";

        static GameObject Go(string path) { return Host.Find(path); }
        /// <summary>
        /// Returns the component of type T on the object at path; tests use it both to read state
        /// and to drive widgets such as sliders and toggles.
        /// </summary>
        static T Get<T>(string path) { return Host.Find(path).GetComponent<T>(); }
        static void Click(string path) { Host.Click(Host.Find(path)); }
        static string Text(string path) { return Get<Text>(path).text; }
        static string Scene { get { return SceneManager.GetActiveScene().name; } }
        /// <summary>
        /// The expected profile file is the player name plus ".profile" in the current profiles
        /// directory; tests check for it after creating, deleting or altering a player.
        /// </summary>
        static string ProfileFile(string name) { return Path.Combine(CProfileManager.ProfilesDirectory, name + ".profile"); }
        /// <summary>
        /// Two frames pass after the Escape press so the assertions that follow see its effect.
        /// </summary>
        static void Esc() { Host.Press(KeyCode.Escape); Host.Frames(2); }

        /// <summary>The services of LoadMenuScene, then the main menu as the logos open it.</summary>
        static void MainMenu()
        {
            // TestGame.Start brings up LoadMenuScene and its services; the main menu is then
            // loaded directly instead of waiting through the logos, and one frame runs before the
            // test reads it.
            TestGame.Start("LoadMenuScene");
            Host.LoadScene("MainMenuScene");
            Host.Frame();
        }

        /// <summary>A new run of the program on the same profile folder, up to the main menu.</summary>
        static void Restart()
        {
            // The directory is read before Host.Reset and set again after it, so the new run opens
            // the profiles the previous run saved.
            string profiles = CProfileManager.ProfilesDirectory;
            Host.Reset();
            CProfileManager.ProfilesDirectory = profiles;
            Host.LoadScene("LoadMenuScene");
            Host.Frame();
            // Both scenes load through Host here, without TestGame.Start, so the new run follows
            // the same scene order as a real start.
            Host.LoadScene("MainMenuScene");
            Host.Frame();
        }

        static void MenuWithPlayer(string name)
        {
            // Leaves the main menu as the current panel with one new player selected.
            MainMenu();
            CreatePlayer(name);
            Click(Players + "/Buttons/Close_button");
        }

        static void CreatePlayer(string name)
        {
            // The create panel is already open when no player exists, which the profiles test
            // asserts, so the button is clicked only when the panel is hidden.
            if (!Go(Players + "/CreatePanel").activeSelf)
                Click(Players + "/Buttons/Create_button");
            Host.TypeText(Get<InputField>(Players + "/CreatePanel/NameInput"), name);
            Click(Players + "/CreatePanel/Ok");
        }

        static void SelectPlayer(int slot)
        {
            if (!Go(Players).activeSelf)
                Click(Menu + "/Buttons/Players");
            // Slots are addressed by their index in the object name, so slot 0 is "Slot (0)".
            Click(Players + "/Slots/Slot (" + slot + ")");
            Click(Players + "/Buttons/Select_button");
        }

        [Fact]
        public void LogosFadeOneIsSkippedThenTheMainMenuOpens()
        {
            TestGame.Start("LoadMenuScene");
            Image logo = Get<Image>("Canvas/Logo");
            Sprite first = logo.sprite;
            // The first logo starts fully transparent and fades in past 0.9 alpha within 1.5
            // seconds.
            Assert.True(logo.color.a <= 0);
            Host.RunSeconds(1.5f);
            Assert.True(logo.color.a > 0.9f);

            Host.Press(KeyCode.Space);
            Host.Frame();
            // One frame after Space the sprite is still the first one, so skipping is not
            // immediate; the sprite differs 2.2 seconds later.
            Assert.Same(first, logo.sprite);
            Host.RunSeconds(2.2f);
            Assert.NotSame(first, logo.sprite);

            Host.Press(KeyCode.Space);
            Host.Frame();
            // The second Space leaves the logos for LoadingScene, and the main menu is active six
            // seconds later.
            Assert.Equal("LoadingScene", Scene);
            Host.RunSeconds(6);
            Assert.Equal("MainMenuScene", Scene);
            Assert.Equal(16, Get<Image>(Menu + "/Logo").sprite.rect.width);

            // Back at the first scene, the GameController copy leaves the persistent one's mutex alone.
            Assert.Empty(TestGame.ExceptionsDuring(() => { Host.LoadScene("LoadMenuScene"); Host.Frame(); }));
        }

        [Fact]
        public void PlayersAreCreatedSelectedDeletedAndKeptAcrossRuns()
        {
            MainMenu();
            // On a first run with no players, the players panel starts with its create panel open.
            Assert.True(Go(Players + "/CreatePanel").activeSelf);
            CreatePlayer("Bo b!l");
            CreatePlayer("Ann");
            // The typed name "Bo b!l" appears as "BobI", so the name is changed before it is shown
            // and saved; its profile file is also named BobI.
            Assert.Equal("BobI", Text(Players + "/Slots/Slot (0)/Text"));
            SelectPlayer(0);
            Assert.Equal("Welcome, BobI!", Text(Menu + "/Buttons/Players/Text"));

            Restart();
            // After a restart the players panel stays closed and the welcome text still names
            // BobI, so the selected player is kept between runs.
            Assert.False(Go(Players).activeSelf);
            Assert.Equal("Welcome, BobI!", Text(Menu + "/Buttons/Players/Text"));
            Click(Menu + "/Buttons/Players");
            Click(Players + "/Slots/Slot (1)");
            Click(Players + "/Buttons/Delete_button");
            Click(Players + "/DeletePanel/Yes");
            // Deleting slot 1 empties its text and removes Ann's file, while BobI's file remains.
            Assert.Equal(string.Empty, Text(Players + "/Slots/Slot (1)/Text"));
            Assert.False(File.Exists(ProfileFile("Ann")));
            Assert.True(File.Exists(ProfileFile("BobI")));
        }

        [Fact]
        public void NamesTakenInAnyCaseAndMorePlayersThanSlotsAreRefused()
        {
            MainMenu();
            CreatePlayer("Ann");
            Click(Players + "/Buttons/Create_button");
            Host.TypeText(Get<InputField>(Players + "/CreatePanel/NameInput"), "aNN");
            // "aNN" clashes with "Ann", so the name comparison ignores case and the Ok button
            // stays disabled.
            Assert.False(Get<Button>(Players + "/CreatePanel/Ok").interactable);
            Click(Players + "/CreatePanel/Cancel");
            foreach (string name in new[] { "B", "C", "D", "E" })
                CreatePlayer(name);
            // With Ann plus B, C, D and E there are five players, and the create button is then
            // disabled.
            Assert.False(Get<Button>(Players + "/Buttons/Create_button").interactable);
        }

        [Fact]
        public void AProfileChangedOutsideTheGameIsRemovedAndNamed()
        {
            MainMenu();
            CreatePlayer("Ann");
            CreatePlayer("Bob");
            // Appending a line to Bob's file outside the game is enough for the next run to reject
            // that profile.
            File.AppendAllText(ProfileFile("Bob"), "level1_medal=3\n");

            Restart();
            Assert.True(Go(Players + "/MessagePanel").activeSelf);
            Assert.Contains("Bob", Text(Players + "/MessagePanel/Text"));
            // The rejected profile's file is deleted and its slot is left empty, while the message
            // names the player.
            Assert.False(File.Exists(ProfileFile("Bob")));
            Assert.Equal(string.Empty, Text(Players + "/Slots/Slot (1)/Text"));
        }

        [Fact]
        public void DeletingTheLastPlayerOpensACreatePanelThatEscCannotClose()
        {
            MainMenu();
            CreatePlayer("Ann");
            Click(Players + "/Buttons/Delete_button");
            Click(Players + "/DeletePanel/Yes");
            Assert.True(Go(Players + "/CreatePanel").activeSelf);
            // With no player left, Escape does not close the create panel, and it is open again
            // after a restart.
            Esc();
            Assert.True(Go(Players + "/CreatePanel").activeSelf);
            Restart();
            Assert.True(Go(Players + "/CreatePanel").activeSelf);
        }

        [Fact]
        public void TheDifficultyIsKeptPerProfile()
        {
            MainMenu();
            CreatePlayer("Ann");
            // Choosing Hard changes the current profile's difficulty, closes the players panel and
            // turns the Normal toggle off.
            Click(Players + "/Modes/Hard");
            Assert.Equal(DIFFICULTY_NAMES.HARD, CProfileManager.CurrentProfileDifficulty);
            Assert.False(Go(Players).activeSelf);
            Assert.False(Get<Toggle>(Players + "/Modes/Normal").isOn);

            Click(Menu + "/Buttons/Players");
            CreatePlayer("Bob");
            // A new player starts at NORMAL, and selecting Ann again brings back HARD and its
            // toggle, so each profile keeps its own difficulty.
            Assert.Equal(DIFFICULTY_NAMES.NORMAL, CProfileManager.CurrentProfileDifficulty);
            SelectPlayer(0);
            Assert.Equal(DIFFICULTY_NAMES.HARD, CProfileManager.CurrentProfileDifficulty);
            Assert.True(Get<Toggle>(Players + "/Modes/Hard").isOn);
        }

        [Fact]
        public void TheStandardGameStartsWithTheCartoonAndTheCollectionIsLocked()
        {
            MenuWithPlayer("Ann");
            Click(Menu + "/Buttons/Collection");
            // Without the needed medal, the Collection button shows CollectionClosed instead of
            // loading a scene, and Escape hides it.
            Assert.True(Go(Menu + "/CollectionClosed").activeSelf);
            Esc();
            Assert.False(Go(Menu + "/CollectionClosed").activeSelf);
            Click(Menu + "/Buttons/Standart");
            Assert.Equal("LoadingScene", Scene);
            // The first Standart start goes through LoadingScene to cartoon_1 at level 1 and
            // stores MapScene under "AfterCartooneScene" as the scene to open after the cartoon.
            Assert.Equal("cartoon_1", CSceneManager.Instance.next_scene);
            Assert.Equal("MapScene", CProfileManager.GetString("AfterCartooneScene"));
            Assert.Equal(1, GameController.Current_level_number);

            Host.LoadScene("MainMenuScene");
            Host.Frame();
            Click(Menu + "/Buttons/Standart");
            // A second Standart click from a freshly loaded main menu targets MapScene, so the
            // cartoon plays only on the first start.
            Assert.Equal("MapScene", CSceneManager.Instance.next_scene);
        }

        [Fact]
        public void TheCollectionOpensWithAMedalOfLevel61OrInACheatsBuild()
        {
            MenuWithPlayer("Ann");
            CProfileManager.setProperty("level61_medal", 1);
            Click(Menu + "/Buttons/Collection");
            // A level61 medal opens the collection as level 1001 through LoadingScene.
            Assert.Equal(1001, GameController.Current_level_number);
            Assert.Equal("LoadingScene", Scene);

            MenuWithPlayer("Bob");
            GameController controller = Object.FindObjectOfType<GameController>();
            // build_type is a private instance field, so it is set by reflection; if the name does
            // not match, GetField returns null and SetValue throws.
            typeof(GameController).GetField("build_type", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, BUILDS_TYPE.CHEATS);
            Click(Menu + "/Buttons/Collection");
            Assert.Equal("LoadingScene", Scene);
        }

        [Fact]
        public void PanelsOpenOnlyOverTheCurrentOneEscClosesTheTopAndQuitEnds()
        {
            MenuWithPlayer("Ann");
            Get<Panel>(Settings).Open();
            Get<Panel>(Players).Open();
            // With Settings current, opening Players has no effect, and the menu under Settings is
            // no longer current.
            Assert.False(Go(Players).activeSelf);
            Assert.False(Get<Panel>(Menu).IsCurrent);
            Esc();
            // Each Escape closes only the top panel: the first closes Settings and makes Menu
            // current again; the second leaves Menu open, since it is the bottom panel.
            Assert.False(Go(Settings).activeSelf);
            Assert.True(Get<Panel>(Menu).IsCurrent);
            Esc();
            Assert.True(Go(Menu).activeSelf);
            Click(Menu + "/Buttons/Quit");
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void SettingsApplyToSoundAndCursorAndAreSaved()
        {
            MenuWithPlayer("Ann");
            Assert.Equal("game_cursor", Cursor.texture.name);
            Click(Menu + "/Buttons/Settings");
            // A first run: full volumes and hints on.
            Assert.Equal(1f, Get<Slider>(Settings + "/MusicSlider").value);
            Assert.True(Get<Toggle>(Settings + "/Hints").isOn);
            Click(Settings + "/Hints");
            // Turning hints off hides the on-screen hint at once.
            Assert.False(Go("Canvas/Hint").activeSelf);
            // The example sound is not started again while it plays (opening the panel played it).
            Host.RunSeconds(1.5f);
            Get<Slider>(Settings + "/SoundSlider").value = 0.4f;
            Get<Slider>(Settings + "/SoundSlider").value = 0.5f;
            Get<Slider>(Settings + "/MusicSlider").value = 0.8f;
            AudioSource example = Get<AudioSource>(Settings);
            Assert.True(example.isPlaying);
            // The example source still reports 0.4 after the slider reached 0.5, so the later
            // change did not reach the sound that was already playing.
            Assert.Equal(0.4f, example.volume);
            Click(Settings + "/SystemCursor");
            Assert.Null(Cursor.texture);
            GameController.setCursor(CURSOR_TYPE.HIT_CURSOR);
            // While the system cursor setting is on, setCursor leaves the texture null.
            Assert.Null(Cursor.texture);
            bool fullScreen = Screen.fullScreen;
            Click(Settings + "/FullScreen");
            Assert.Equal(!fullScreen, Screen.fullScreen);
            Click(Settings + "/Ok");

            Restart();
            // The slider values 0.5 and 0.8 are saved as the common properties 50 and 80, which
            // survive a restart together with the hint and cursor choices.
            Assert.Equal(50, CProfileManager.getCommonProperty("sound_volume"));
            Assert.Equal(80, CProfileManager.getCommonProperty("music_volume"));
            Assert.False(Go("Canvas/Hint").activeSelf);
            Assert.Null(Cursor.texture);
            Click(Menu + "/Buttons/Settings");
            Assert.True(Get<Toggle>(Settings + "/SystemCursor").isOn);
            Click(Settings + "/SystemCursor");
            // Turning the system cursor off brings back the game cursor texture.
            Assert.Equal("game_cursor", Cursor.texture.name);

            GameController.setCursor(CURSOR_TYPE.CLICK_CURSOR);
            Host.MouseButton(0, true);
            Host.Frame();
            // With the click cursor set, pressing and releasing mouse button 0 switches between
            // the down and up textures.
            Assert.Equal("click_down_cursor", Cursor.texture.name);
            Host.MouseButton(0, false);
            Host.Frame();
            Assert.Equal("click_up_cursor", Cursor.texture.name);
        }

        [Fact]
        public void CartoonsAdvanceByClickOrTimeChainAndThenTheStoredSceneOpens()
        {
            MenuWithPlayer("Ann");
            Click(Menu + "/Buttons/Standart");
            Host.RunSeconds(6);
            // Six seconds after Standart, LoadingScene has opened cartoon_1 with its text and
            // music at full volume.
            Assert.Equal("cartoon_1", Scene);
            Assert.StartsWith("Far in the west", Text("Canvas/Text"));
            AudioSource music = Get<AudioSource>("Music");
            Assert.True(music.isPlaying);
            Assert.Equal("cartoon_music", music.clip.name);
            Assert.Equal(1f, music.volume);

            Click("Canvas/Text");
            Assert.True(Go("Canvas/Cartoon1/Picture2").activeSelf);
            // A click moves to the next picture and lowers the music to 0.5, compared to three
            // decimal places; after ten seconds the text has moved on by itself and the volume is
            // back to 1.
            Assert.Equal(0.5f, music.volume, 3);
            Host.RunSeconds(10);
            Assert.Equal("Let us build it!", Text("Canvas/Text"));
            Assert.Equal(1f, music.volume);
            Click("Canvas/Text");
            // The last click opens the scene stored under "AfterCartooneScene", set to MapScene by
            // the Standart start.
            Assert.Equal("MapScene", Scene);

            Host.LoadScene("MainMenuScene");
            Host.Frame();
            Click(Menu + "/Buttons/Cartoons");
            Host.RunSeconds(6);
            // When started from the Cartoons button, three clicks carry the chain into Cartoon2,
            // and two more end at the main menu instead of the map.
            for (int i = 0; i < 3; i++)
                Click("Canvas/Text");
            Host.Frame();
            Assert.True(Go("Canvas/Cartoon2").activeSelf);
            Assert.StartsWith("The railroad reached", Text("Canvas/Text"));
            Click("Canvas/Text");
            Click("Canvas/Text");
            Assert.Equal("MainMenuScene", Scene);
        }

        [Fact]
        public void TheMapsPlayGoesThroughTheLoadingSceneIntoItsLevel()
        {
            MapAfterPlaying();
            Click("Canvas_UI/MapView/Content/Level2");
            Click("Canvas_UI/InfoPanel/Play");
            Host.Frame();
            Image bar = Get<Image>("Canvas/Loading/Progress");
            // LoadingScene shows the target level's name and quote and hides Line.
            Assert.False(Go("Canvas/Loading/Line").activeSelf);
            Assert.Equal("The Workshop", Text("Canvas/Loading/LevelInfo/Name"));
            Assert.Equal("Many hands make light work.", Text("Canvas/Loading/LevelInfo/Quote"));
            Host.Frames(3);
            // Three frames in, the bar is partly filled; after four seconds it is full, but the
            // scene changes only within the next 1.5 seconds.
            Assert.InRange(bar.fillAmount, 0.01f, 0.99f);
            Host.RunSeconds(4);
            Assert.Equal(1, bar.fillAmount);
            Assert.Equal("LoadingScene", Scene);
            Host.RunSeconds(1.5f);
            Assert.Equal("Level_2", Scene);
            Assert.Equal("Episode 2", Text("UI/StartPanel/content/Episode"));
        }

        /// <summary>The map after playing: medals of levels 1 and 2, 150 wood.</summary>
        static void MapAfterPlaying()
        {
            MainMenu();
            CreatePlayer("Ann");
            // The medals and wood are saved before MapScene loads, so the map and awards read them
            // from the stored profile.
            CProfileManager.setProperty("level1_medal", 2);
            CProfileManager.setProperty("level2_medal", 1);
            CProfileManager.setProperty("ach_wood", 150);
            CProfileManager.saveProfile();
            Host.LoadScene("MapScene");
            Host.Frame();
        }

        [Fact]
        public void TheMapShowsRailroadAndAwardsFromTheProfileAndScrollsAtBoundedSpeed()
        {
            MapAfterPlaying();
            // The railroad reflects the medals: level 1 FREE, level 2 STATION_SHORT, level 3
            // BLOCK, with exactly two rail parts built.
            Assert.Equal(E_RAIL_OBJECT_STATE.FREE, Get<MapRailObject>("WorldRailroad/level_1").State);
            Assert.Equal(E_RAIL_OBJECT_STATE.STATION_SHORT, Get<MapRailObject>("WorldRailroad/level_2").State);
            Assert.Equal(E_RAIL_OBJECT_STATE.BLOCK, Get<MapRailObject>("WorldRailroad/level_3").State);
            Assert.Equal(new[] { "RailPart_0", "RailPart_1" }, System.Array.ConvertAll(Go("WorldRailroad/PartsHolder").GetComponentsInChildren<RailPart>(), p => p.name));

            Click("Canvas_UI/AwardsButton");
            string wood = "Canvas_UI/Awards_panel/Scroll View/Viewport/AwardsControl/ach_wood";
            Assert.Equal("medal_bronze", Get<Image>(wood).sprite.name);
            // 150 wood gives the bronze medal and the text shows progress toward 500, the level
            // that getLevelByName returns for "ach_wood_s".
            Assert.Equal("Woodcutter 150/500", Text(wood + "/Text"));
            Assert.Contains(CInGameAwards.Achievments, a => a.Key == "ach_wood_b" && a.isComplete);
            Assert.Equal(500, CAwardLevelsHolder.Instance.getLevelByName("ach_wood_s"));
            // An unknown award name returns -1 rather than throwing.
            Assert.Equal(-1, CAwardLevelsHolder.Instance.getLevelByName("unknown"));

            Host.Pointed = Go("Canvas_UI/Awards_panel/Down");
            Host.Frames(30);
            // Pointing at the Down arrow for 30 frames leaves the velocity at exactly (0, 100), so
            // the speed is capped instead of growing with time.
            Assert.Equal(new Vector2(0, 100), Get<ScrollRect>("Canvas_UI/Awards_panel/Scroll View").velocity);

            Click("Canvas_UI/MapView/Content/Level2");
            Assert.Equal("The Workshop", Text("Canvas_UI/InfoPanel/Header"));
            ScrollRect map = Get<ScrollRect>("Canvas_UI/MapView");
            Assert.Equal(25, map.scrollSensitivity);
            Host.Pointed = Go("Canvas_UI/Arrows/Left");
            Host.Frames(30);
            // The map's Left arrow is capped the same way, at (100, 0).
            Assert.Equal(new Vector2(100, 0), map.velocity);
        }

        [Fact]
        public void TheGuideBookReachesEveryLevelGroup()
        {
            MapAfterPlaying();
            Click("Canvas_UI/GuideButton");
            // Opened from the map, the guide starts at Level 1 with its picture, task and sound.
            Assert.Equal("Level 1", Text(Guide + "/CurentLevel"));
            Assert.Equal("1", Get<Image>(Guide + "/ScreenImage").sprite.name);
            Assert.Equal("Build the camp.", Text(Strings + "task_body"));
            Assert.True(Get<AudioSource>(Guide).isPlaying);

            Click(Guide + "/Levels/L1");
            Assert.StartsWith("Clear the road", Text(Strings + "strategy_body"));
            for (int i = 0; i < 5; i++)
                Click(Guide + "/Levels/ButtonDown");
            Assert.Equal("Level 41", Text(Guide + "/Levels/L0"));
            // After five clicks the first listed button reads Level 41 and ButtonDown is disabled,
            // so the list cannot scroll further.
            Assert.False(Get<Button>(Guide + "/Levels/ButtonDown").interactable);
            Click(Guide + "/Levels/L4");
            Assert.Equal("Level 45", Text(Guide + "/CurentLevel"));
            Assert.Equal("Level45_guide_task", Text(Strings + "task_body"));
            Click(Guide + "/Levels/L5");
            // L5 is past the last level, so clicking it leaves Level 45 shown.
            Assert.Equal("Level 45", Text(Guide + "/CurentLevel"));
        }

        [Fact]
        public void TheLevelsGuideShowsItsPageAndItsHintsPauseTheGame()
        {
            TestGame.Start("LoadMenuScene");
            CSceneManager.Instance.moveToScene("Level_2", false);
            Host.Frame();
            Click("UI/GuideButton");
            Assert.Equal("Level 2", Text("UI/GuidePanel/CurentLevel"));
            // Inside a level the guide shows that level's page and hides the level list.
            Assert.False(Go("UI/GuidePanel/Levels").activeSelf);
            Click("UI/HintsButton");
            // Opening the hints sets Time.timeScale to 0, and Close sets it back to 1.
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("1/2", Text("UI/HintsPanel/Index"));
            Click("UI/HintsPanel/Next");
            Click("UI/HintsPanel/Next");
            Assert.Equal("A workshop with more workers earns more.", Text("UI/HintsPanel/Text"));
            Assert.False(Go("UI/HintsPanel/Loup2").activeSelf);
            Click("UI/HintsPanel/Close");
            Assert.Equal(1, Time.timeScale);

            // A level of the second set (numbers above 1000) has its page too.
            GameController.Current_level_number = 1001;
            Host.LoadScene("Level_2");
            Host.Frame();
            Click("UI/GuideButton");
            // Level number 1001 is shown as "Level B1".
            Assert.Equal("Level B1", Text("UI/GuidePanel/CurentLevel"));
        }
    }
}
