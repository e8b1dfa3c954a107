/*
 * Builds the start, menu, loading, cartoon and map scenes in code. Register pairs each scene name
 * with a builder that creates GameObjects, adds the scripts those scenes use, fills their fields
 * and wires UI events to their methods. The helpers UI, Label, Btn, MakePanel and Hold create
 * RectTransform objects, texts, buttons with a listener, stack panels that start hidden, and
 * arrows that act on pointer enter and exit. The main menu's sub-panels take the menu Panel as
 * their Parent. GuidePanel is shared by the map and by LevelGuide, which level scenes call with
 * their own UI root.
 */
using System.Collections.Generic;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.LevelCommon;

namespace Example
{
    /// <summary>
    /// The scenes of the start, the menus and the map: LoadMenuScene, MainMenuScene, LoadingScene,
    /// cartoon_1, AllCartoon and MapScene, with the objects, components and serialized values their
    /// scripts read, and the UI events wired as the scenes wire them.
    /// </summary>
    public static class MenuScenes
    {
        /// <summary>The build's flags, given to GameController's serialized build_type.</summary>
        public static BUILDS_TYPE BuildType = BUILDS_TYPE.STANDART;

        /// <summary>
        /// Each name gets a builder delegate. cartoon_1 and AllCartoon share CartoonScene and
        /// differ only in how many cartoons it builds and chains.
        /// </summary>
        public static void Register()
        {
            Host.RegisterScene("LoadMenuScene", LoadMenuScene);
            Host.RegisterScene("MainMenuScene", MainMenuScene);
            Host.RegisterScene("LoadingScene", LoadingScene);
            // A count of 1 builds Cartoon1 alone. A count of 2 builds Cartoon1 and Cartoon2, with
            // the second linked from the first.
            Host.RegisterScene("cartoon_1", () => CartoonScene(1));
            Host.RegisterScene("AllCartoon", () => CartoonScene(2));
            Host.RegisterScene("MapScene", MapScene);
        }

        /// <summary>The first scene: the persistent services and the logos.</summary>
        static void LoadMenuScene()
        {
            // BuildType is read when this builder runs, so it has to be set before LoadMenuScene
            // is built to reach the controller's build_type.
            GameController gameController = new GameObject("GameController").AddComponent<GameController>();
            Set(gameController, "build_type", BuildType);
            // Each cursor texture is a 32 by 32 placeholder named after the field it fills, so for
            // example the field hit_cursor receives a texture named hit_cursor.
            foreach (string cursor in new[] { "game_cursor", "hit_cursor", "finger_cursor", "build_cursor", "attack_cursor", "heal_cursor", "click_up_cursor", "click_down_cursor" })
                Set(gameController, cursor, new Texture2D(32, 32, TextureFormat.DXT1, false) { name = cursor });

            // The cartoons' music, kept across scenes with the GameController.
            GameObject music = new GameObject("Music");
            // worldPositionStays false keeps the music object's local position at the origin of
            // the controller.
            music.transform.SetParent(gameController.transform, false);
            AudioSource musicSource = music.AddComponent<AudioSource>();
            musicSource.clip = Art.Clip("cartoon_music", 120);
            // Looping keeps the track repeating for as long as the source plays.
            musicSource.loop = true;
            // The scene manager and the awards holder are separate root objects, not children of
            // the GameController.
            new GameObject("SceneManager").AddComponent<CSceneManager>();
            new GameObject("AwardLevelsHolder").AddComponent<CAwardLevelsHolder>();

            GameObject canvas = UI("Canvas", null);
            // The logo image is a child of the canvas, and CLogoScene reaches it through
            // mainImage.
            canvas.AddComponent<CLogoScene>().mainImage = UI("Logo", canvas.transform).AddComponent<Image>();
        }

        static void MainMenuScene()
        {
            // The menu panel is built first, because the collection, players and settings panels
            // all take it as their Parent.
            GameObject canvas = UI("Canvas", null);

            GameObject menuObject = UI("MainMenu", canvas.transform);
            Panel menu = menuObject.AddComponent<Panel>();
            CMainMenuScene mainMenu = menuObject.AddComponent<CMainMenuScene>();
            // CLogoChange sits on the same object as the logo Image.
            UI("Logo", menuObject.transform).AddComponent<Image>().gameObject.AddComponent<CLogoChange>();
            GameObject buttons = UI("Buttons", menuObject.transform);
            // ButtonHolder points at the container that the menu buttons below are added to.
            menu.ButtonHolder = buttons;

            // The panel starts hidden, and its Ok button closes it again.
            Panel collectionClosed = MakePanel("CollectionClosed", menuObject.transform, menu);
            Label("Text", collectionClosed.transform, "Finish the game to open the collection.");
            Btn("Ok", collectionClosed.transform, collectionClosed.Close);
            // Stored under the name collection_close_panel, which gives CMainMenuScene a reference
            // to this panel.
            Set(mainMenu, "collection_close_panel", collectionClosed);

            Panel players = Players(menuObject.transform, menu);
            // This is the NewPlayerControl that Players configured, so the menu button below
            // drives the same instance as the panel's own buttons.
            NewPlayerControl playerControl = players.GetComponent<NewPlayerControl>();
            Panel settings = Settings(menuObject.transform, menu);

            Btn("Standart", buttons.transform, mainMenu.MoveToMapSceneStandart);
            Btn("Collection", buttons.transform, mainMenu.MoveToMapSceneCollection);
            Btn("Cartoons", buttons.transform, mainMenu.MoveToAllCartoonScene);
            // The three listeners run in the order they were added: the panel opens first, then
            // the create panel is shown if needed, then the mode toggles are refreshed.
            Button playersButton = Btn("Players", buttons.transform, players.Open);
            playersButton.onClick.AddListener(playerControl.ActivateCreatePanelIfNeeded);
            playersButton.onClick.AddListener(playerControl.SetActivModeButttonsCurentDifficulty);
            // The current player's name label is a child of the Players button itself.
            playerControl.playerNameOnButton = Label("Text", playersButton.transform, string.Empty);
            Btn("Settings", buttons.transform, settings.Open);
            Btn("Quit", buttons.transform, mainMenu.QuitGame);

            // A tutorial hint, which the settings close when hints are turned off.
            Label("Hint", canvas.transform, "Standart starts the game; Players keeps each player's progress.").gameObject.AddComponent<CTutorialHint>();
        }

        /// <summary>The players panel: five slots, the mode toggles and its create, delete and message panels.</summary>
        static Panel Players(Transform parent, Panel menu)
        {
            // Unlike the other panels built by MakePanel here, this one is created active.
            Panel panel = MakePanel("PlayersPanel", parent, menu, true);
            NewPlayerControl control = panel.gameObject.AddComponent<NewPlayerControl>();

            control.textFields = new List<Text>();
            GameObject slots = UI("Slots", panel.transform);
            for (int i = 0; i < 5; i++)
            {
                // Btn gets no action here because the listener needs the button it belongs to,
                // which exists only after Btn returns.
                Button slot = Btn("Slot (" + i + ")", slots.transform, null);
                // slot is declared inside the loop body, so each closure holds its own button and
                // ButtonClick receives the slot that was pressed.
                slot.onClick.AddListener(() => control.ButtonClick(slot));
                // A second Image marks the selection. It starts disabled, so no slot looks
                // selected at first.
                Image selected = slot.gameObject.AddComponent<Image>();
                selected.sprite = Art.Blank("selected");
                selected.enabled = false;
                // textFields[i] is the label of Slot (i), so the list order matches the slot
                // order.
                control.textFields.Add(Label("Text", slot.transform, string.Empty));
            }

            control.modeButtons = new List<Toggle>();
            GameObject modes = UI("Modes", panel.transform);
            string[] modeNames = { "Normal", "Easy", "Hard" };
            for (int i = 0; i < modeNames.Length; i++)
            {
                // Copying i gives each closure its own value: Normal passes 0, Easy 1 and Hard 2.
                // Capturing i itself would pass 3 for all three once the loop ends.
                int difficulty = i;
                Toggle mode = UI(modeNames[i], modes.transform).AddComponent<Toggle>();
                // The toggle's bool is ignored, so turning a toggle on or off both reset the
                // difficulty and then refresh the mode buttons, in that order.
                mode.onValueChanged.AddListener(_ => control.ReSetDifficulty(difficulty));
                mode.onValueChanged.AddListener(_ => control.SetActivModeButttonsCurentDifficulty());
                control.modeButtons.Add(mode);
            }

            // The create, delete and message panels take the players panel as Parent and start
            // hidden.
            Panel create = MakePanel("CreatePanel", panel.transform, panel);
            control.createPanel = create;
            control.inputField = UI("NameInput", create.transform).AddComponent<InputField>();
            control.inputField.onValueChanged.AddListener(_ => control.OnTextChange());
            control.createPanelOkButton = Btn("Ok", create.transform, control.CreateNewPlayer);
            // Cancel hides the create panel through ActivateCreatePanel(false) rather than
            // Panel.Close.
            control.createPanelCanselButton = Btn("Cancel", create.transform, () => control.ActivateCreatePanel(false));

            Panel delete = MakePanel("DeletePanel", panel.transform, panel);
            control.deletePanel = delete;
            Label("Text", delete.transform, "Delete the player?");
            // Yes first closes the confirmation and then deletes the active player, while No only
            // closes it.
            Btn("Yes", delete.transform, delete.Close).onClick.AddListener(control.DeleteActivePlayer);
            Btn("No", delete.transform, delete.Close);

            Panel message = MakePanel("MessagePanel", panel.transform, panel);
            control.mesagePanel = message;
            control.messageField = Label("Text", message.transform, string.Empty);
            Btn("Ok", message.transform, message.Close);

            GameObject buttons = UI("Buttons", panel.transform);
            // Create opens its panel through NewPlayerControl, but Delete opens its panel directly
            // through Panel.Open.
            Btn("Create_button", buttons.transform, () => control.ActivateCreatePanel(true));
            Btn("Delete_button", buttons.transform, delete.Open);
            Btn("Select_button", buttons.transform, () => control.SelectActivePlayer(true));
            Btn("Close_button", buttons.transform, control.ClosePanel);
            return panel;
        }

        /// <summary>The settings panel: volumes, system cursor, full screen, hints and the example sound.</summary>
        static Panel Settings(Transform parent, Panel menu)
        {
            // The settings panel takes the main menu as Parent and starts hidden.
            Panel panel = MakePanel("SettingsPanel", parent, menu);
            SettingsPanelControl control = panel.gameObject.AddComponent<SettingsPanelControl>();
            // The example sound clip sits on an AudioSource on the panel's own object.
            panel.gameObject.AddComponent<AudioSource>().clip = Art.Clip("example_sound");

            control.soundSlider = UI("SoundSlider", panel.transform).AddComponent<Slider>();
            // Moving the sound slider applies the settings and then plays the example sound. The
            // music slider below only applies them.
            control.soundSlider.onValueChanged.AddListener(_ => control.applySettings());
            control.soundSlider.onValueChanged.AddListener(_ => control.playExampleSound());
            control.musicSlider = UI("MusicSlider", panel.transform).AddComponent<Slider>();
            control.musicSlider.onValueChanged.AddListener(_ => control.applySettings());
            control.cursorButton = UI("SystemCursor", panel.transform).AddComponent<Toggle>();
            control.cursorButton.onValueChanged.AddListener(_ => control.applySettings());
            control.full_screen_button = UI("FullScreen", panel.transform).AddComponent<Toggle>();
            // Only the full screen toggle calls changeVideoMode. The other controls call
            // applySettings.
            control.full_screen_button.onValueChanged.AddListener(_ => control.changeVideoMode());
            control.hints_button = UI("Hints", panel.transform).AddComponent<Toggle>();
            control.hints_button.onValueChanged.AddListener(_ => control.applySettings());
            // Ok saves the settings first and then closes the panel.
            Btn("Ok", panel.transform, control.saveSettings).onClick.AddListener(panel.Close);
            return panel;
        }

        /// <summary>The scene CSceneManager.moveToScene goes through.</summary>
        static void LoadingScene()
        {
            GameObject canvas = UI("Canvas", null);
            // The line, the progress bar and the level info are all children of the CLoadingScene
            // object.
            CLoadingScene loading = UI("Loading", canvas.transform).AddComponent<CLoadingScene>();
            UI("Line", loading.transform);
            loading.progress = UI("Progress", loading.transform).AddComponent<Image>();
            // The progress bar's sprite is a 400 by 16 blank.
            loading.progress.sprite = Art.Blank("progress_bar", 400, 16);
            // The prompt is a child of the progress image, so it moves and hides together with the
            // bar.
            Label("PressAnyKey", loading.progress.transform, "Press any key");
            GameObject info = UI("LevelInfo", loading.transform);
            // The name and quote labels start empty.
            loading.Name = Label("Name", info.transform, string.Empty);
            loading.QuoteText = Label("Quote", info.transform, string.Empty);
        }

        /// <summary>cartoon_1 plays the first cartoon; AllCartoon plays both, chained by NextCartoon.</summary>
        static void CartoonScene(int count)
        {
            // captions[c - 1] gives the number of pictures and strings of cartoon c: three for the
            // first and two for the second. count must therefore be 1 or 2, because 3 would index
            // past the array.
            int[] captions = { 3, 2 };
            GameObject canvas = UI("Canvas", null);
            CCartoonScene previous = null;
            for (int c = 1; c <= count; c++)
            {
                CCartoonScene cartoon = UI("Cartoon" + c, canvas.transform).AddComponent<CCartoonScene>();
                cartoon.strings = new List<string>();
                cartoon.isSoftMusic = new List<bool>();
                // With count 2, this produces Cartoon1_1 to Cartoon1_3 and Cartoon2_1 to
                // Cartoon2_2, each string matched with a picture of the same suffix.
                for (int i = 1; i <= captions[c - 1]; i++)
                {
                    cartoon.strings.Add("Cartoon" + c + "_" + i);
                    // The soft-music flag is true only for the second caption of each cartoon.
                    cartoon.isSoftMusic.Add(i == 2);
                    UI("Picture" + i, cartoon.transform).AddComponent<Image>().sprite = Art.Blank("cartoon" + c + "_" + i, 800, 600);
                }
                // previous is null for the first cartoon. Each later cartoon is linked as its
                // predecessor's NextCartoon and hidden, so only Cartoon1 is active when the scene
                // starts.
                if (previous)
                {
                    previous.NextCartoon = cartoon;
                    cartoon.gameObject.SetActive(false);
                }
                previous = cartoon;
            }
            // The shared text label is created after the cartoons, as their last sibling under the
            // canvas.
            Label("Text", canvas.transform, string.Empty);
        }

        /// <summary>
        /// The world map: the railroad of level stations, the level places with their info panel, the
        /// awards panel, the guide book and the scroll of the map.
        /// </summary>
        static void MapScene()
        {
            // The MainCamera tag lets Camera.main find this camera. It stands at z -50, in front
            // of the railroad, which is built at z 0.
            Obj("Main Camera", null, new Vector3(0, 0, -50)).AddComponent<Camera>().gameObject.tag = "MainCamera";
            new GameObject("Awards").AddComponent<CInGameAwards>();
            // The railroad objects are plain scene objects outside the canvas.
            WorldRailroad();

            GameObject canvas = UI("Canvas_UI", null);

            GameObject mapView = UI("MapView", canvas.transform);
            ScrollRect mapScroll = mapView.AddComponent<ScrollRect>();
            mapScroll.scrollSensitivity = 1;
            // Two types named MoveImage are in scope. global:: picks the one in the global
            // namespace, while AwardsPanel uses game.MoveImage.
            global::MoveImage mapMove = mapView.AddComponent<global::MoveImage>();
            mapView.AddComponent<ScrollViewSettings>();
            GameObject content = UI("Content", mapView.transform);

            ScrollPanelMap info = UI("InfoPanel", canvas.transform).AddComponent<ScrollPanelMap>();
            Label("Header", info.transform, string.Empty);
            Label("Text", info.transform, string.Empty);
            Btn("Close", info.transform, () => info.gameObject.SetActive(false));
            Btn("Play", info.transform, info.Play);
            // The info panel starts hidden, and its buttons are wired before that.
            info.gameObject.SetActive(false);
            for (int level = 1; level <= 3; level++)
            {
                // key is declared inside the loop, so the three buttons pass Level1, Level2 and
                // Level3 to SetText.
                string key = "Level" + level;
                Btn(key, content.transform, () => info.SetText(key));
            }

            GameObject arrows = UI("Arrows", canvas.transform);
            // Each arrow starts moving the map when the pointer enters it and stops when the
            // pointer leaves.
            Hold("Left", arrows.transform, mapMove.LeftMove, mapMove.StopMove);
            Hold("Right", arrows.transform, mapMove.RightMove, mapMove.StopMove);
            Hold("Up", arrows.transform, mapMove.UpMove, mapMove.StopMove);
            Hold("Down", arrows.transform, mapMove.DownMove, mapMove.StopMove);

            // Both panels start hidden and are only shown by their buttons. Their own Close
            // buttons hide them again.
            GameObject awards = AwardsPanel(canvas.transform);
            Btn("AwardsButton", canvas.transform, () => awards.SetActive(true));

            GameObject guide = GuidePanel(canvas.transform);
            Btn("GuideButton", canvas.transform, () => guide.SetActive(true));

            // The map effects are added last, after all other map objects exist.
            Effects.AddToMap();
        }

        /// <summary>
        /// A station of the world railroad per level ("level_N" at the start of rail part N-1, which it
        /// holds), the first child standing for an empty slot, and the base resources the rail
        /// parts show.
        /// </summary>
        static void WorldRailroad()
        {
            GameObject resources = new GameObject("ResourcesList");
            // BaseResources holds five sprites in the order food, wood, stone, gold, TNT.
            Set(resources.AddComponent<LoadResourcesList>(), "BaseResources", new[] { Art.Blank("food_res"), Art.Blank("wood_res"), Art.Blank("stone_res"), Art.Blank("gold_res"), Art.Blank("TNT_res") });

            // levels sets both the number of rail parts and the number of stations, so parts and
            // stations always pair one to one.
            const int levels = 5;
            Railroad railroad = new GameObject("WorldRailroad").AddComponent<Railroad>();
            // Empty is created before PartsHolder, which makes it the railroad's first child. It
            // is placed at (-100, -100), away from the parts that start at x 0.
            GameObject empty = new GameObject("Empty");
            empty.transform.SetParent(railroad.transform, false);
            empty.transform.position = new Vector3(-100, -100, 0);
            empty.AddComponent<RailObject>();

            GameObject parts = new GameObject("PartsHolder");
            parts.transform.SetParent(railroad.transform, false);
            for (int i = 0; i < levels; i++)
            {
                GameObject part = new GameObject("RailPart_" + i);
                part.transform.SetParent(parts.transform, false);
                // Part i starts at x = 3i, and its next marker is 3 to the right. Part 1 starts at
                // 3, so its next marker sits at 6, where part 2 starts.
                part.transform.position = new Vector3(3 * i, 0, 0);
                part.AddComponent<RailPart>();
                GameObject next = new GameObject("next");
                next.transform.SetParent(part.transform, false);
                next.transform.localPosition = new Vector3(3, 0, 0);
                GameObject image = new GameObject("image");
                image.transform.SetParent(part.transform, false);
                new GameObject("Bushes").transform.SetParent(image.transform, false);
                new GameObject("Caps").transform.SetParent(image.transform, false);
                foreach (string holder in new[] { "Rail", "Sleepers" })
                {
                    GameObject go = new GameObject(holder);
                    go.transform.SetParent(image.transform, false);
                    go.AddComponent<SpriteRenderer>();
                    CImageHolder sprites = go.AddComponent<CImageHolder>();
                    // Each holder gets four sprites in a fixed order, ok, damaged, unassembled and
                    // empty, for example rail_ok through rail_empty, or sleepers_ok through
                    // sleepers_empty.
                    foreach (string state in new[] { "ok", "damaged", "unassembled", "empty" })
                        sprites.sprites.Add(Art.Blank(holder.ToLower() + "_" + state));
                }
            }

            for (int level = 1; level <= levels; level++)
            {
                GameObject station = new GameObject("level_" + level);
                station.transform.SetParent(railroad.transform, false);
                // Station N stands at x = 3(N - 1), the start of RailPart_(N-1), raised by 0.5.
                // For example, level_3 is at x 6 over RailPart_2.
                station.transform.position = new Vector3(3 * (level - 1), 0.5f, 0);
                station.AddComponent<MapRailObject>();
            }
        }

        /// <summary>The awards panel: one award per key of Resources/AwardLevels, scrolled by held arrows.</summary>
        static GameObject AwardsPanel(Transform parent)
        {
            GameObject panel = UI("Awards_panel", parent);
            GameObject view = UI("Scroll View", panel.transform);
            view.AddComponent<ScrollRect>();
            game.MoveImage move = view.AddComponent<game.MoveImage>();
            GameObject viewport = UI("Viewport", view.transform);
            // The award objects are children of AwardsControl, one per key, named by the key and
            // in the listed order.
            AwardsControl control = UI("AwardsControl", viewport.transform).AddComponent<AwardsControl>();
            // The medal sprites are in the order bronze, silver, gold.
            control.medals = new[] { Art.Blank("medal_bronze"), Art.Blank("medal_silver"), Art.Blank("medal_gold") };
            // There are 24 keys: eleven named awards, ach_stars_0 to ach_stars_7, and five
            // resource awards.
            foreach (string key in new[] { "ach_road_1", "ach_road_2", "ach_wigwam", "ach_city", "ach_heand", "ach_wreath", "ach_bandit", "ach_bridge", "ach_totem", "ach_garden", "ach_tir", "ach_stars_0", "ach_stars_1", "ach_stars_2", "ach_stars_3", "ach_stars_4", "ach_stars_5", "ach_stars_6", "ach_stars_7", "ach_food", "ach_TNT", "ach_stone", "ach_gold", "ach_wood" })
            {
                GameObject award = UI(key, control.transform);
                award.AddComponent<Image>();
                Label("Text", award.transform, string.Empty);
            }
            // The awards list scrolls only vertically, so it has no left or right arrows.
            Hold("Up", panel.transform, move.UpMove, move.StopMove);
            Hold("Down", panel.transform, move.DownMove, move.StopMove);
            Btn("Close", panel.transform, () => panel.SetActive(false));
            panel.SetActive(false);
            return panel;
        }

        /// <summary>
        /// The guide book: ten level labels with a pointer and group arrows, the chosen level's
        /// screenshot, its task and text in a scroll view.
        /// </summary>
        static GameObject GuidePanel(Transform parent)
        {
            GameObject panel = UI("GuidePanel", parent);
            // The same builder serves the map and the level scenes, so each call makes its own
            // controller and hidden panel.
            GuidePanelController guide = panel.AddComponent<GuidePanelController>();
            guide.BookClip = Art.Clip("book");
            Label("CurentLevel", panel.transform, string.Empty);
            UI("ScreenImage", panel.transform).AddComponent<Image>();

            GameObject levels = UI("Levels", panel.transform);
            // The ten labels are spaced 30 units apart downward, so L0 is at 0 and L3 at -90.
            // label is a per-iteration copy, so L3 passes 3.
            for (int i = 0; i < 10; i++)
            {
                int label = i;
                Text text = Label("L" + i, levels.transform, string.Empty);
                text.rectTransform.anchoredPosition = new Vector2(0, -30 * i);
                text.gameObject.AddComponent<Button>().onClick.AddListener(() => guide.SetActivIndexByCurentGroup(label));
            }
            UI("Pointer", levels.transform).AddComponent<Image>().sprite = Art.Blank("pointer");
            // The up arrow starts non-interactable while the down arrow starts usable. moveGroup
            // receives -1 for up and 1 for down.
            Btn("ButtonUP", levels.transform, () => guide.moveGroup(-1)).interactable = false;
            Btn("ButtonDown", levels.transform, () => guide.moveGroup(1));

            GameObject view = UI("Scroll View", panel.transform);
            ScrollRect scroll = view.AddComponent<ScrollRect>();
            scroll.verticalScrollbar = UI("Scrollbar", view.transform).AddComponent<Scrollbar>();
            GameObject strings = UI("Strings", view.transform);
            // Strings is the scroll view's child holding task_body and strategy_body, and the
            // controller receives it as its Strings transform.
            guide.Strings = strings.transform;
            Label("task_body", strings.transform, string.Empty);
            Label("strategy_body", strings.transform, string.Empty);

            Btn("Close", panel.transform, () => panel.SetActive(false));
            // The guide stays hidden until its button sets it active.
            panel.SetActive(false);
            return panel;
        }

        /// <summary>
        /// The guide book of a level scene (Level_N): the guide panel on the level's page and the
        /// level's hints (GuideController, keys G&lt;N&gt;_str_1...), each opened by its button.
        /// </summary>
        public static void LevelGuide(Transform ui)
        {
            // Level scenes call this with their UI root. It adds a guide panel with its own
            // button, and a hints panel opened and closed through OnOff.
            GameObject guide = GuidePanel(ui);
            Btn("GuideButton", ui, () => guide.SetActive(true));

            GameObject hints = UI("HintsPanel", ui);
            GuideController controller = hints.AddComponent<GuideController>();
            controller.IndexText = Label("Index", hints.transform, string.Empty);
            controller.CurentText = Label("Text", hints.transform, string.Empty);
            // InactivColor is set to gray.
            controller.InactivColor = Color.gray;
            controller.Loups = new List<Image>();
            // Five loup images are created and added to Loups in creation order.
            for (int i = 0; i < 5; i++)
            {
                Image loup = UI("Loup" + i, hints.transform).AddComponent<Image>();
                loup.sprite = Art.Blank("loup");
                controller.Loups.Add(loup);
            }
            Btn("Next", hints.transform, controller.GoNext);
            Btn("Prev", hints.transform, controller.GoPriv);
            // Close and HintsButton both call OnOff on the same controller, and the panel starts
            // hidden.
            Btn("Close", hints.transform, controller.OnOff);
            hints.SetActive(false);
            Btn("HintsButton", ui, controller.OnOff);
        }

        static GameObject UI(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            // Adding a RectTransform turns the object's transform into a RectTransform, which the
            // UI components added later use.
            go.AddComponent<RectTransform>();
            // With a null parent, the object stays at the scene root. Otherwise worldPositionStays
            // false keeps its local values under the parent.
            if (parent)
                go.transform.SetParent(parent, false);
            return go;
        }

        static Text Label(string name, Transform parent, string text)
        {
            Text label = UI(name, parent).AddComponent<Text>();
            // The given text is assigned as is, so passing string.Empty leaves the label blank.
            label.text = text;
            return label;
        }

        static Button Btn(string name, Transform parent, UnityAction onClick)
        {
            Button button = UI(name, parent).AddComponent<Button>();
            // A null action leaves the button without a listener, so the caller can add one that
            // refers to the returned button.
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>A panel of the stack; it starts closed unless told otherwise.</summary>
        static Panel MakePanel(string name, Transform parent, Panel parentPanel, bool active = false)
        {
            // Parent is stored through Set before the object is deactivated. With active left at
            // false, the panel starts hidden.
            GameObject go = UI(name, parent);
            Panel panel = go.AddComponent<Panel>();
            Set(panel, "Parent", parentPanel);
            go.SetActive(active);
            return panel;
        }

        /// <summary>An arrow that acts while the pointer is on it.</summary>
        static void Hold(string name, Transform parent, UnityAction enter, UnityAction exit)
        {
            EventTrigger trigger = UI(name, parent).AddComponent<EventTrigger>();
            // Two entries are added: PointerEnter calls enter and PointerExit calls exit. The
            // event data is ignored, so the actions need no arguments.
            EventTrigger.Entry onEnter = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
            onEnter.callback.AddListener(_ => enter());
            EventTrigger.Entry onExit = new EventTrigger.Entry { eventID = EventTriggerType.PointerExit };
            onExit.callback.AddListener(_ => exit());
            trigger.triggers.Add(onEnter);
            trigger.triggers.Add(onExit);
        }
    }
}
