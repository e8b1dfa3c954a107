/*
 * Plays Level_1 through the test host: each test sets the level number, loads the scene and clears
 * the start panel and dialogue, then clicks objects, presses keys and advances simulated time
 * while asserting on UI text, stocks read through TestGame.Stock, workers and saved profile
 * properties. The helpers build on one another: StartWithFirstFood runs Start and SkipIntro, then
 * waits for the bush's first 10 food with every worker home. RunUntil steps time in half seconds
 * and fails the test if its condition still does not hold when the time is up. Static game state
 * such as the level number, Time.timeScale and the profile is shared between tests, so each test
 * sets the level number before loading Level_1. The engine collection keeps these tests from
 * running in parallel with others in it.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>Level_1: the level's start, economy, workers, staged objects, skills, timing, menu, awards, cheats.</summary>
    [Collection("engine")]
    public class Level1Tests
    {
        /// <summary>Level_1 as level 1 (0 keeps the cheats), with a loaded profile when a difficulty is given.</summary>
        static void Start(int level = 1, DIFFICULTY_NAMES? difficulty = null)
        {
            // Static, so it carries over from test to test; every caller sets it here before the
            // scene loads.
            GameController.Current_level_number = level;
            TestGame.Start("Level_1");
            if (difficulty != null)
            {
                CProfileManager.createProfile("tester");
                CProfileManager.loadProfile("tester");
                CProfileManager.CurrentProfileDifficulty = difficulty.Value;
                // The profile only exists after the first load, so the scene is loaded again to
                // start with the chosen difficulty, and one frame is run so the reloaded objects
                // have started before the test clicks.
                Host.LoadScene("Level_1");
                Host.Frame();
            }
        }

        /// <summary>Closes the start panel and reads the dialogue to its end.</summary>
        static void SkipIntro()
        {
            Host.Click(Host.Find("UI/StartPanel/close_button"));
            // The panel's active state ends the loop rather than a phrase count, so dialogues of
            // any length are read; when no dialogue is up, nothing is clicked.
            while (Host.Find("UI/DialogPanel").activeSelf)
                Host.Click(Host.Find("UI/DialogPanel/next_button"));
        }

        /// <summary>Level 1 after its intro, with the bush's 10 food gathered and the workers home.</summary>
        static void StartWithFirstFood()
        {
            Start();
            SkipIntro();
            Click("bush");
            // Waiting for AllHome as well as the 10 food leaves every worker free, so the caller's
            // next click finds workers to send.
            RunUntil(() => Stock("food_res") == 10 && AllHome(), 15);
        }

        static void Click(string path, int button = 0) { Host.Click(Host.Find(path), button); }

        static string Text(string path) { return Host.Find(path).GetComponent<Text>().text; }

        /// <summary>
        /// Searched again on each call, so workers that appear during play are included.
        /// </summary>
        static CWorker[] Workers() { return Object.FindObjectsOfType<CWorker>(); }

        /// <summary>
        /// A worker counts only when IsInHome and isArrived both hold; with no workers at all, All
        /// gives true.
        /// </summary>
        static bool AllHome() { return Workers().All(w => w.IsInHome() && w.isArrived); }

        static void RunUntil(System.Func<bool> done, float seconds)
        {
            // done is checked before each half-second step, so a condition already met costs no
            // time; seconds 15 allows at most 30 steps (t from 0 to 14.5).
            for (float t = 0; t < seconds && !done(); t += 0.5f)
                Host.RunSeconds(0.5f);
            // Checked once more after the last step, so a condition met by that step passes and
            // one never met fails the test here.
            Assert.True(done());
        }

        [Fact]
        public void StartPanelShowsGoalsPausedThenTheDialogueRunsToItsLastPhrase()
        {
            Start();
            // Time stays stopped from the start panel through the whole dialogue and is back at 1
            // only after its last phrase.
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("Episode 1", Text("UI/StartPanel/content/Episode"));
            Assert.Equal("Build 1 house for the workers", Text("UI/StartPanel/content/Goals/goal1"));
            // Goal slots the level does not use stay inactive; Level_1 shows no third goal.
            Assert.False(Host.Find("UI/StartPanel/content/Goals/goal3").activeSelf);

            Click("UI/StartPanel/close_button");
            Assert.False(Host.Find("UI/StartPanel").activeSelf);
            Assert.Equal("Here we are. The camp is empty, but the land is good.", Text("UI/DialogPanel/left_panel/paper/text"));
            Assert.Equal(0, Time.timeScale);
            // A phrase over 150 characters shows up to its last sentence mark, then the rest.
            Click("UI/DialogPanel/next_button");
            Assert.Equal("Berries first, chief. Nobody chops wood on an empty stomach, and nobody carries it to the sawmill either.", Text("UI/DialogPanel/right_panel/paper/text"));
            Click("UI/DialogPanel/next_button");
            // The second part keeps the space that followed the split point, so it starts with a
            // blank.
            Assert.Equal(" The bush by the road is full, so send a worker there before anything else.", Text("UI/DialogPanel/right_panel/paper/text"));
            Click("UI/DialogPanel/next_button");
            // The speakers take turns: this phrase is back in the left panel.
            Assert.Equal("Then take the wood to the sawmill and build us a house.", Text("UI/DialogPanel/left_panel/paper/text"));
            Click("UI/DialogPanel/next_button");
            Assert.False(Host.Find("UI/DialogPanel").activeSelf);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void PlayedThroughTheLevelCompletesWithItsResultAndTheBestMedalSaved()
        {
            // A NORMAL profile is loaded so that the medal and award earned can be read back from
            // it at the end.
            Start(1, DIFFICULTY_NAMES.NORMAL);
            SkipIntro();
            Click("bush");
            RunUntil(() => Stock("food_res") == 10, 15);
            Click("bush");
            Click("forest");
            // The bush and forest clicks together take 5 of the 10 food.
            Assert.Equal(5, Stock("food_res"));
            RunUntil(() => Stock("wood_res") == 10 && AllHome(), 30);
            Click("bush");
            Click("forest");
            // Another round of both sites brings each stock to 20 before the sawmill is clicked.
            RunUntil(() => Stock("wood_res") == 20 && Stock("food_res") == 20 && AllHome(), 30);
            Click("sawmill");
            RunUntil(() => AllHome(), 30);
            // The sawmill alone does not finish the level; only the house click brings up the
            // result panel.
            Assert.False(Host.Find("UI/LevelResult").activeSelf);
            Click("house");
            RunUntil(() => Host.Find("UI/LevelResult").activeSelf, 30);

            Assert.Equal("The Camp", Text("UI/LevelResult/title"));
            // Minutes as one digit, then two-digit seconds, such as 2:05.
            Assert.Matches(@"^Time: \d:\d\d$", Text("UI/LevelResult/time"));
            // Loading the profile again reads the values that the finished level saved.
            CProfileManager.loadProfile("tester");
            Assert.Equal(3, CProfileManager.getProperty("level1_medal"));
            Assert.Equal(1, CProfileManager.getProperty("ach_city"));
            // Every worker's animator is in its Win state when the result shows.
            Assert.All(Workers(), w => Assert.True(w.GetCurrentStateInfo().IsName("Win")));
        }

        [Fact]
        public void WorkerCarriesWoodToTheSawmillRoundTheStonesThenWalksHome()
        {
            StartWithFirstFood();
            Click("forest");
            // The work animation's events switch the worker's tools: the axe to chop.
            RunUntil(() => Workers().Any(w => w.transform.Find("image/axe").gameObject.activeSelf), 15);
            // While the axe is out, no worker shows its basket, so only one tool is out at a time.
            Assert.DoesNotContain(Workers(), w => w.transform.Find("image/basket").gameObject.activeSelf);
            CWorker worker = null;
            // The assignment inside the lambda keeps the first worker whose bag holds
            // BaseResources[1], so the asserts that follow track that one worker.
            RunUntil(() => (worker = Workers().FirstOrDefault(w => w.BagContainsKey(ResourceList.BaseResources[1]))) != null, 15);
            Assert.Equal("sawmill", worker.GetTarget().name);
            // The HUD's workers slot reads 2/2 while this worker carries its load.
            Assert.Equal("2/2", Text("UI/HUD/inventory/workers/resourse_text_6"));
            float lowest = 0;
            // lowest starts at 0 and keeps the smallest y seen, so the wait needs both a dip below
            // 0 on the way and the 10 wood delivered.
            RunUntil(() => (lowest = Mathf.Min(lowest, worker.transform.position.y)) < 0 && Stock("wood_res") == 10, 15);
            // Compared to one decimal place: a lowest point from -3.05 to -2.95 passes, the depth
            // of the walk round the stones.
            Assert.Equal(-3, lowest, 1);
            RunUntil(() => worker.IsInHome(), 15);
            // Back home, the worker has put the axe away.
            Assert.False(worker.transform.Find("image/axe").gameObject.activeSelf);
        }

        [Fact]
        public void ClickedStageShowsProgressOnItsIconAndARightClickBeforeWorkRefunds()
        {
            StartWithFirstFood();

            Click("forest");
            // The forest click takes 5 of the 10 food at once, before any worker reaches it.
            Assert.Equal(5, Stock("food_res"));
            Host.RunSeconds(1);
            Click("forest", 1);
            // A right click a second later, before work starts, gives the 5 back, so the stock is
            // 10 again.
            Assert.Equal(10, Stock("food_res"));
            RunUntil(() => AllHome(), 10);

            Click("forest");
            // The timebar appears only once work on the forest has begun.
            RunUntil(() => Host.Find("forest/icon/timebar").activeSelf, 10);
            Host.RunSeconds(1.5f);
            float width = Host.Find("forest/icon/timebar").GetComponent<SpriteRenderer>().size.x;
            // 1.5 s into the work the bar's width lies between 0.2 and 0.8, so it follows the
            // work's progress rather than staying full or empty.
            Assert.InRange(width, 0.2f, 0.8f);
            // The icon's sprite switches to the work variant while the stage runs.
            Assert.Equal("forest_icon_work", Host.Find("forest/icon").GetComponent<SpriteRenderer>().sprite.name);

            // A stage needing a worker and time: the later time slot fills at the click, and a
            // right click frees it too.
            State build = Host.Find("house").GetComponent<StateController>().States[0];
            // The house's first stage gets two slots, a worker at index 0 and the time slot at
            // index 1, in place of what it needed before.
            build.RequiredWorkers = new List<Interactable.RequiredWorker> { Example.LevelCommon.Need(E_PEOPLE_TYPE.E_WORKER), Example.LevelCommon.Need(E_PEOPLE_TYPE.E_TIME) };
            // Resources are added so that the click on the house can pay for the stage.
            CLevelController.Instance.AddResource(new ResourceList(new[] { 10, 10 }));
            Click("house");
            Assert.NotNull(build.RequiredWorkers[1].Worker);
            Click("house", 1);
            // Every slot, the time slot included, is empty after the right click.
            Assert.All(build.RequiredWorkers, w => Assert.Null(w.Worker));
        }

        [Fact]
        public void TimeStageStartsWithoutAWalkingWorkerAndItsDropsAreCollected()
        {
            StartWithFirstFood();
            Click("field");
            Assert.Equal(5, Stock("food_res"));
            // The 5 food is taken and the field is at work at once, while no worker has anything
            // as its target.
            Assert.True(Host.Find("field").GetComponent<InteractableObject>().IsWorkInProgress);
            Assert.All(Workers(), w => Assert.Null(w.GetTarget()));
            // The field's income comes as two drops.
            RunUntil(() => Object.FindObjectsOfType<GetIncomController>().Length == 2, 10);
            // Only the first drop found is clicked; the other is left to be collected without a
            // click.
            Host.Click(Object.FindObjectsOfType<GetIncomController>()[0].gameObject);
            Host.Frame();
            // Either 15 or 10 is accepted after the click and one frame; the wait that follows
            // needs both drops in, 10 + 5 + 5 = 20, and none left in the scene.
            Assert.True(Stock("food_res") == 15 || Stock("food_res") == 10);
            RunUntil(() => Stock("food_res") == 20, 10);
            Assert.Empty(Object.FindObjectsOfType<GetIncomController>());

            // The HUD keeps its slots when it is disabled and enabled again.
            CUIinventory inventory = Host.Find("UI/HUD").GetComponent<CUIinventory>();
            // Disabling and enabling the component runs its OnDisable and OnEnable; the stock must
            // still be 20 afterwards.
            inventory.enabled = false;
            inventory.enabled = true;
            Assert.Equal(20, Stock("food_res"));
        }

        [Fact]
        public void HoverShowsTheBubbleAndAStageThatCannotBePaidInFullTakesNothing()
        {
            StartWithFirstFood();
            Host.Pointed = Host.Find("house");
            // Pointing at the house with no click, then half a second of play, brings up its
            // bubble.
            Host.RunSeconds(0.5f);
            Assert.Equal("House", Text("UI/bubble/title"));
            // The bubble lists an income of 10 and 2 workers for the house.
            Assert.Equal("10", Text("UI/bubble/income/text0"));
            Assert.Equal("2", Text("UI/bubble/workers/text0"));

            Click("house");
            // The house needs wood that is not in stock, so the click takes none of the 10 food
            // and sends no worker.
            Assert.Equal(10, Stock("food_res"));
            Assert.All(Workers(), w => Assert.Null(w.GetTarget()));
            Assert.False(Host.Find("UI/bubble/need").activeSelf);
            // The need row is swapped for need_deficit, which shows the 10 wood still missing;
            // that row holds 3 children.
            Assert.Equal("10", Text("UI/bubble/need_deficit/text0"));
            Assert.Equal("wood_res", Host.Find("UI/bubble/need_deficit/icon0").GetComponent<Image>().sprite.name);
            Assert.Equal(3, Host.Find("UI/bubble/need_deficit").transform.childCount);
        }

        [Fact]
        public void SkillBarFillsWithTimeAndAReadySkillRuns()
        {
            Start();
            SkipIntro();
            Click("bush");
            Button speed = Host.Find("UI/Skills/BUTTON_SKILL_SPEED_UP").GetComponent<Button>();
            // The speed-up button is disabled until its bar has filled.
            Assert.False(speed.interactable);
            Host.RunSeconds(10.5f);
            // After 10.5 s of play the skill is ready.
            Assert.True(speed.interactable);
            Host.Click(speed.gameObject);
            // Using it disables the button again, turns on every worker's fast_particle and
            // empties the bar to a fill of at most 0.05.
            Assert.False(speed.interactable);
            Assert.All(Workers(), w => Assert.True(w.transform.Find("fast_particle").gameObject.activeSelf));
            Assert.InRange(Host.Find("UI/Skills/Bar/Slider").GetComponent<Image>().fillAmount, 0f, 0.05f);
            Host.RunSeconds(10.5f);
            // After another 10.5 s the effect is gone from every worker.
            Assert.All(Workers(), w => Assert.False(w.transform.Find("fast_particle").gameObject.activeSelf));
        }

        [Fact]
        public void ProfileHeroSkillAddsItsPercentToIncomeWithoutChangingTheStage()
        {
            GameController.Current_level_number = 1;
            TestGame.Start("Level_1");
            CProfileManager.createProfile("tester");
            CProfileManager.loadProfile("tester");
            // skill3_percent 50 is set before the level is loaded again, so the level starts with
            // it.
            CProfileManager.setProperty("skill3_percent", 50);
            Host.LoadScene("Level_1");
            Host.Frame();
            SkipIntro();
            Click("bush");
            // With 50% the bush's 10 food pays 15, that is 10 × 1.5.
            RunUntil(() => Stock("food_res") == 15, 15);
            // The stage's own Incom still holds 10: the percent is applied to what is paid, not
            // written into the stage.
            Assert.Equal(10, Host.Find("bush").GetComponent<StateController>().CurrentState.Incom.Resources[ResourceList.BaseResources[0]]);
        }

        [Fact]
        public void MedalsDrainInTurnFromTheFirstClickAndFreezeGivesTimeBack()
        {
            Start(1, DIFFICULTY_NAMES.NORMAL);
            SkipIntro();
            Image gold = Host.Find("UI/Timing/medal_3").GetComponent<Image>();
            Host.RunSeconds(5);
            // Five seconds without a click leave the gold fill full: draining starts with the
            // first click.
            Assert.Equal(1f, gold.fillAmount);
            Click("bush");
            Host.RunSeconds(60, 0.5f);
            // 60 s after the click the fill lies between 0.45 and 0.52, about half, so the gold
            // medal lasts about two minutes from the first click.
            Assert.InRange(gold.fillAmount, 0.45f, 0.52f);
            float fill = gold.fillAmount;
            Click("UI/Skills/BUTTON_SKILL_FREEZE");
            Host.RunSeconds(4);
            // The freeze skill holds the fill over the next 4 s, equal to 2 decimals, and shows
            // its overlay at over half opacity.
            Assert.Equal(fill, gold.fillAmount, 2);
            Assert.True(Host.Find("UI/freeze").GetComponent<Image>().color.a > 0.5f);
            Host.RunSeconds(70, 0.5f);
            // 70 more seconds empty the gold medal: its image is hidden, the level's medal drops
            // to 2 and the silver fill has started to drain.
            Assert.False(gold.gameObject.activeSelf);
            Assert.Equal(2, CLevelTiming.Instance.medal);
            Assert.True(Host.Find("UI/Timing/medal_2").GetComponent<Image>().fillAmount < 1);
        }

        [Fact]
        public void EasyModeKeepsEveryMedalAndReplacesTheFreezeSkill()
        {
            Start(1, DIFFICULTY_NAMES.EASY);
            SkipIntro();
            Click("bush");
            Host.RunSeconds(200, 1);
            // On EASY even 200 s leave the medal at 3, with the gold bar hidden.
            Assert.Equal(3, CLevelTiming.Instance.medal);
            Assert.False(Host.Find("UI/Timing/medal_3").activeSelf);
            Assert.NotNull(Host.Find("UI/Skills/BUTTON_SKILL_PLUS_MANY_RES"));
            // The freeze button is not in the scene on EASY; the many-resources skill takes its
            // place.
            Assert.Null(Host.Find("UI/Skills/BUTTON_SKILL_FREEZE"));
        }

        [Fact]
        public void InGameMenuPausesAndAsksBeforeRestarting()
        {
            GameController.Current_level_number = 1;
            TestGame.Start("LoadMenuScene");
            Host.LoadScene("Level_1");
            Host.Frame();
            SkipIntro();
            Click("bush");
            Click("UI/HUD/inventory/menu_button");
            Assert.True(Host.Find("UI/inGameMenu").activeSelf);
            // The open menu pauses the game.
            Assert.Equal(0, Time.timeScale);
            Click("UI/inGameMenu/buttons/restart_button");
            // Restart asks first in the simple panel; No leaves the level running as it was.
            Assert.Equal("Start the level again?", Text("UI/inGameMenu/simple_panel/title"));
            Click("UI/inGameMenu/simple_panel/no_button");
            Click("UI/inGameMenu/buttons/continue_button");
            Assert.False(Host.Find("UI/inGameMenu").activeSelf);
            // Continue closes the menu and time runs again at 1.
            Assert.Equal(1, Time.timeScale);

            Click("UI/HUD/inventory/menu_button");
            Click("UI/inGameMenu/buttons/restart_button");
            Click("UI/inGameMenu/simple_panel/yes_button");
            // Yes reloads Level_1; after one frame the new scene is active and its start panel is
            // up again.
            Host.Frame();
            Assert.Equal("Level_1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(Host.Find("UI/StartPanel").activeSelf);
        }

        [Fact]
        public void AwardsPopUpInTurnAtTheirThresholdsAndCountsAreSavedOnce()
        {
            TestGame.Start("LoadMenuScene");
            CProfileManager.createProfile("tester");
            CProfileManager.loadProfile("tester");
            Host.LoadScene("MapScene");
            Host.Frame();
            // Level number 0, set after the MapScene load and before the level, keeps the cheats,
            // so the key presses below work.
            GameController.Current_level_number = 0;
            Host.LoadScene("Level_1");
            Host.Frame();
            SkipIntro();
            for (int i = 0; i < 10; i++)
            {
                Click("bush");
                // Each click is refunded by a right click, yet all ten count: ach_heand reaches
                // 10.
                Click("bush", 1);
            }
            Host.RunSeconds(1.5f);
            Assert.Equal("Helping hand", Text("UI/AchievmentPanel/name"));
            // The panel has slid up from -420, where it rests while no award shows.
            Assert.True(Host.Find("UI/AchievmentPanel").GetComponent<RectTransform>().anchoredPosition.y > -420);
            Assert.Equal(10, CProfileManager.getProperty("ach_heand"));

            // 50 TNT a press: bronze (20) and silver (100) show one after the other, after the first pop-up.
            foreach (KeyCode key in new[] { KeyCode.Alpha5, KeyCode.Alpha5, KeyCode.Alpha5, KeyCode.Alpha1 })
            {
                Host.Press(key);
                // Two frames after each press let the cheat act before the next key.
                Host.Frames(2);
            }
            Host.RunSeconds(3.5f);
            // Awards show one at a time, about 3 s each: bronze 3.5 s after the presses, silver 3
            // s later, then the panel is back at -420.
            Assert.Equal("medal_bronze", Host.Find("UI/AchievmentPanel/image").GetComponent<Image>().sprite.name);
            Host.RunSeconds(3);
            Assert.Equal("medal_silver", Host.Find("UI/AchievmentPanel/image").GetComponent<Image>().sprite.name);
            Host.RunSeconds(3);
            Assert.Equal(-420, Host.Find("UI/AchievmentPanel").GetComponent<RectTransform>().anchoredPosition.y);
            Click("forest");
            // One more click-and-refund brings ach_heand to 11.
            Click("forest", 1);
            // A completed level completes once: a second finish adds nothing; gold (200) reached
            // after the result adds only the new 50.
            foreach (KeyCode key in new[] { KeyCode.KeypadEnter, KeyCode.KeypadEnter, KeyCode.Alpha5 })
            {
                Host.Press(key);
                Host.Frames(2);
            }
            CProfileManager.loadProfile("tester");
            // Read back from the saved profile: 11 helps, the ten bush clicks plus the forest
            // click.
            Assert.Equal(11, CProfileManager.getProperty("ach_heand"));
            // 150 TNT from the three presses before the result plus 50 after it gives 200, counted
            // once although the level was finished twice.
            Assert.Equal(200, CProfileManager.getProperty("ach_TNT"));
        }

        [Fact]
        public void CheatsLiveOnLevelZeroOnly()
        {
            Start(0);
            SkipIntro();
            Host.Press(KeyCode.Alpha1);
            Host.Frames(2);
            // Alpha1 adds 50 food on level 0.
            Assert.Equal(50, Stock("food_res"));
            Host.Press(KeyCode.KeypadPlus);
            Host.Frames(2);
            // KeypadPlus doubles the game speed to a timeScale of 2.
            Assert.Equal(2, Time.timeScale);
            Host.Press(KeyCode.Alpha0);
            CProfileManager.setProperty("level1_medal", 2);
            Host.Frames(2);
            // After Alpha0 the current camera is the Main Camera.
            Assert.Equal("Main Camera", Camera.current.name);
            Host.Press(KeyCode.C);
            Host.Frames(2);
            // C clears the profile: the medal set to 2 just before now reads 0.
            Assert.Equal(0, CProfileManager.getProperty("level1_medal"));
            Host.Press(KeyCode.KeypadEnter);
            Host.Frames(2);
            // KeypadEnter finishes the level at once.
            Assert.True(Host.Find("UI/LevelResult").activeSelf);

            Start(1);
            SkipIntro();
            // Started as level 1, the level has no CLevelCheats object, and Alpha1 leaves the food
            // at 0.
            Assert.Null(Object.FindObjectOfType<CLevelCheats>());
            Host.Press(KeyCode.Alpha1);
            Host.Frames(2);
            Assert.Equal(0, Stock("food_res"));
        }
    }
}
