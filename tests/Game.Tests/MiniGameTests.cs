/*
 * Headless xUnit tests that drive game scenes through Host: they load a scene, advance frames or
 * seconds, click objects, and then check UI text, colours, transforms and saved profile values.
 * Open builds a fresh "tester" profile with a chosen difficulty and saved properties before it
 * loads a scene. Saved reloads that profile so a test can read what the game stored. The "engine"
 * collection and the assembly setting in TestGame stop the tests from running in parallel, because
 * they share static state such as Time.timeScale, Host and CProfileManager.
 */
using System.Collections;
using System.Collections.Generic;
using BangGame;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("engine")]
    public class MiniGameTests
    {
        /// <summary>A player on the given difficulty, with the given properties saved, opens the scene.</summary>
        static void Open(string scene, DIFFICULTY_NAMES difficulty, params string[] setProperties)
        {
            // Starting at "Puzzle" resets Host and points profile storage at a new temp folder
            // before the profile is created, so no earlier test's values carry over.
            TestGame.Start("Puzzle");
            CProfileManager.createProfile("tester");
            CProfileManager.loadProfile("tester");
            CProfileManager.CurrentProfileDifficulty = difficulty;
            // setProperties holds name/value pairs read two at a time, with the value parsed as an
            // int; ("level1_medal", "3") sets level1_medal to 3.
            for (int i = 0; i < setProperties.Length; i += 2)
                CProfileManager.setProperty(setProperties[i], int.Parse(setProperties[i + 1]));
            // The profile is saved before the scene loads, so the scene reads these values when it
            // starts.
            CProfileManager.saveProfile();
            // Level 1 is what ties the results to the level1_medal property and to the title
            // GetLevelName(1).
            GameController.Current_level_number = 1;
            Host.LoadScene(scene);
            // One frame lets the loaded scene run its start-up code before any test checks it.
            Host.Frame();
        }

        static int Saved(string property)
        {
            // The property is read from a freshly loaded profile, so values the game saved during
            // play are what the test sees.
            CProfileManager.loadProfile("tester");
            return CProfileManager.getProperty(property);
        }

        static string TextOf(string path) { return Host.Find(path).GetComponent<Text>().text; }

        static Color ColorOf(string path) { return Host.Find(path).GetComponent<Image>().color; }

        const string Ui = "BangGame/Minigame_Interface/";

        /// <summary>The countdown left, read from the timer's fill (time / round length).</summary>
        static float TimeLeft(float round) { return Host.Find(Ui + "Timer/timer_fill").GetComponent<Image>().fillAmount * round; }

        static Transform Targets { get { return Host.Find("BangGame/Targets").transform; } }

        [Fact]
        public void Bang_PlayScoresEscapesCostTimeAndResultSavesMedal()
        {
            // Hard gives a 1:20 round, which is 80 seconds. The scene opens paused with timeScale
            // 0, so a second goes by with nothing spawned.
            Open("BangGame", DIFFICULTY_NAMES.HARD);
            Assert.Equal("1:20", TextOf(Ui + "Timer/time"));
            Assert.Equal(0f, Time.timeScale);
            Host.RunSeconds(1);
            Assert.Equal(0, Targets.childCount);

            // start marks when play begins; later checks measure elapsed time from here.
            float start = Time.time;
            Host.Click(Host.Find("Play"));
            Assert.Equal(1f, Time.timeScale);
            // After 1.2 seconds of play, the first wave is a single duck, and clicking it scores
            // one star.
            Host.RunSeconds(1.2f);
            Assert.Equal(1, Targets.childCount);
            GameObject duck = Targets.GetChild(0).gameObject;
            Assert.StartsWith("duck", duck.name);
            Host.Click(duck);
            Assert.Equal("1", TextOf(Ui + "StarScore/count"));

            // The two ducks of the second wave escape: 10 seconds each.
            Host.RunSeconds(5);
            // Remaining time is 80, minus the time since Play, minus 20 penalty seconds, with a
            // tolerance of 0.1. For example, after 7.2 seconds it is 80 - 7.2 - 20 = 52.8.
            Assert.InRange(TimeLeft(80), 80 - (Time.time - start) - 20 - 0.1f, 80 - (Time.time - start) - 20 + 0.1f);
            Assert.True(Host.Find(Ui + "Timer/penalty").activeSelf);

            // Eighty more seconds outlasts whatever is left, so the clock reaches 0:00 and the
            // result panel opens.
            Host.RunSeconds(80);
            Assert.Equal("0:00", TextOf(Ui + "Timer/time"));
            Assert.True(Host.Find(Ui + "level_result_panel").activeSelf);
            Assert.Equal(TextReplaceController.GetLevelName(1), TextOf(Ui + "level_result_panel/title"));
            // One point earns the first medal at full alpha, medal 2 stays dimmed to 0.25, and
            // level1_medal is saved as 1.
            Assert.Equal(1f, ColorOf(Ui + "level_result_panel/medals/medal_1").a);
            Assert.Equal(0.25f, ColorOf(Ui + "level_result_panel/medals/medal_2").a);
            Assert.Equal(1, Saved("level1_medal"));
        }

        [Fact]
        public void Bang_EasyGivesTheLongRoundAndGoldFromTheStart()
        {
            // Easy gives a 1:40 round of 100 seconds, and the gold and silver star animators are
            // already enabled at the start.
            Open("BangGame", DIFFICULTY_NAMES.EASY);
            Assert.Equal("1:40", TextOf(Ui + "Timer/time"));
            Assert.True(Host.Find(Ui + "StarScore/star_gold").GetComponent<Animator>().enabled);
            Assert.True(Host.Find(Ui + "StarScore/star_silver").GetComponent<Animator>().enabled);
        }

        /// <summary>A hen costs a point, never below 0, and no time when it hides; a worse result keeps the best medal.</summary>
        [Fact]
        public void Bang_HenCostsNoTime_ScoreNeverNegative_BestMedalKept()
        {
            // On Normal the round is 100 seconds and the silver star animator starts off. A medal
            // of 3 is already saved.
            Open("BangGame", DIFFICULTY_NAMES.NORMAL, "level1_medal", "3");
            Assert.False(Host.Find(Ui + "StarScore/star_silver").GetComponent<Animator>().enabled);
            // A pattern of { 2 } makes the first wave a single hen. Clicking it at score 0 leaves
            // the count at 0.
            Host.Find("BangGame").GetComponent<BangGameController>().Pattern = new List<int> { 2 };
            float start = Time.time;
            Host.Click(Host.Find("Play"));
            Host.RunSeconds(1.2f);
            Host.Click(Targets.GetChild(0).gameObject);
            Assert.Equal("0", TextOf(Ui + "StarScore/count"));

            Host.RunSeconds(6);
            // Only the elapsed time is subtracted, because the hidden hen added no penalty
            // seconds.
            Assert.InRange(TimeLeft(100), 100 - (Time.time - start) - 0.1f, 100 - (Time.time - start) + 0.1f);

            Host.RunSeconds(100);
            Assert.True(Host.Find(Ui + "level_result_panel").activeSelf);
            // This run earns no better medal, and the saved 3 is not overwritten.
            Assert.Equal(3, Saved("level1_medal"));
        }

        /// <summary>An entry's digits spawn lowest first, a zero digit ends it; spawning stops when the free spots run out.</summary>
        [Fact]
        public void Bang_PatternDigitsSpawnLowestFirstUntilSpotsRunOut()
        {
            Open("BangGame", DIFFICULTY_NAMES.NORMAL);
            // 2021 is read from its lowest digit: 1 is a duck, 2 is a hen, and 0 ends the entry,
            // so the leading 2 never spawns. 1111111 is seven ducks for the next wave.
            Host.Find("BangGame").GetComponent<BangGameController>().Pattern = new List<int> { 2021, 1111111 };
            Assert.Empty(TestGame.ExceptionsDuring(() => Host.Click(Host.Find("Play"))));
            Assert.Equal(2, Targets.childCount);
            Assert.StartsWith("duck", Targets.GetChild(0).name);
            Assert.StartsWith("hen", Targets.GetChild(1).name);

            // The first duck holds its spot, the hen does not: 5 of the 6 spots take the next 7 ducks.
            Host.RunSeconds(2.1f);
            // The 7 children are the 2 first-wave targets plus 5 new ducks. The remaining 2 ducks
            // of that entry find no spot.
            Assert.Equal(7, Targets.childCount);
        }

        /// <summary>The standalone TargetController, with no game controller: a zero digit ends an entry, and a duck that hides frees its spot for later waves.</summary>
        [Fact]
        public void Bang_StandaloneTargetControllerFreesTheSpotOfAHiddenDuck()
        {
            Open("BangGame", DIFFICULTY_NAMES.NORMAL);
            // The prefab list is taken before the game controller is destroyed, so a bare
            // TargetController can reuse it.
            List<Target> prefabs = Host.Find("BangGame").GetComponent<BangGameController>().TargetPrefab;
            Object.Destroy(Host.Find("BangGame"));
            // One frame lets the destroy take effect. timeScale is set to 1 because the scene had
            // opened paused.
            Host.Frame();
            Time.timeScale = 1;
            GameObject gallery = new GameObject("Gallery");
            // Spawned targets end up under the gallery's "Targets" child, so the test creates that
            // child before adding the spawner.
            new GameObject("Targets").transform.SetParent(gallery.transform, false);
            TargetController spawner = gallery.AddComponent<TargetController>();
            spawner.TargetPrefab = prefabs;
            spawner.Positions.Add(new GameObject("spot_1").transform);
            spawner.Positions.Add(new GameObject("spot_2").transform);
            // 101 means one duck, then the 0 ends the entry, so each wave is a single duck across
            // two spots.
            spawner.Pattern = new List<int> { 101 };
            Transform targets = gallery.transform.Find("Targets");
            GameObject first = null;
            Assert.Empty(TestGame.ExceptionsDuring(() =>
            {
                Host.Frame();
                first = targets.GetChild(0).gameObject;
                Host.RunSeconds(7);
            }));
            // Unity's bool conversion is false for a destroyed object, so the first duck is gone
            // after 7 seconds. A non-zero child count shows that later waves still spawned.
            Assert.False(first);
            Assert.NotEqual(0, targets.childCount);
        }

        [Fact]
        public void Puzzle_ShowsPartsWonAndClearsAttention()
        {
            // A saved level2_medal shows that part in plain white, while level 1, with no medal,
            // stays at half alpha. Opening the scene resets puzzle_attention to 0.
            Open("Puzzle", DIFFICULTY_NAMES.NORMAL, "level2_medal", "1", "puzzle_attention", "1");
            Assert.Equal(Color.white, ColorOf("Puzzle/parts/level2_medal"));
            Assert.Equal(0.5f, ColorOf("Puzzle/parts/level1_medal").a);
            Assert.Equal(0, Saved("puzzle_attention"));
        }

        [Fact]
        public void MapEffects_BirdFliesWaterFlowsBlinkerRunsWhilePaused()
        {
            // A fixed seed makes the bird's starting point and the deer's wandering repeatable.
            Random.InitState(1);
            TestGame.Start("MapScene");
            Transform bird = Host.Find("bird").transform;
            Vector3 from = bird.localPosition;
            // It starts on the edge of its rectangle (-10..10, -5.6..5.6).
            Assert.True(Mathf.Abs(from.x) <= 10 && Mathf.Abs(from.y) <= 5.6f && (Mathf.Abs(from.x) == 10 || Mathf.Abs(Mathf.Abs(from.y) - 5.6f) < 1e-4f), from.ToString());
            // An animal without an Animator wanders too.
            BaseAnimal deer = new GameObject("deer").AddComponent<BaseAnimal>();
            // A 4 by 4 area gives the Animator-less deer room to move away from the origin.
            deer.width = deer.height = 4;
            Host.RunSeconds(0.5f);
            // Half a second moves the bird between 0.4 and 0.6 units, which is about one unit per
            // second.
            Assert.InRange((bird.localPosition - from).magnitude, 0.4f, 0.6f);
            Assert.NotEqual(Vector3.zero, deer.transform.localPosition);

            Material water = Host.Find("water").GetComponent<Renderer>().material;
            Texture before = water.GetTexture("_MainTex");
            // Within two frames the water material holds a different _MainTex than before.
            Host.Frames(2);
            Assert.NotSame(before, water.GetTexture("_MainTex"));

            // From full alpha down to 0.2 in 2 seconds of unscaled time, also while the game is paused.
            SpriteRenderer glow = Host.Find("glow").GetComponent<SpriteRenderer>();
            float alpha = glow.color.a;
            // With timeScale at 0, any fade must come from unscaled time. One second is half of
            // the 2-second fade, so alpha drops by 0.4 (for example from 1 to 0.6), with a
            // tolerance of 0.02.
            Time.timeScale = 0;
            Host.RunSeconds(1);
            Assert.InRange(glow.color.a, alpha - 0.42f, alpha - 0.38f);

            // The clouds' animation time follows the pointer across the screen.
            Host.MousePosition = new Vector3(Screen.width * 0.75f, 0);
            Host.Frame();
            // A pointer at 75% of the screen width gives a normalizedTime of 0.75, checked to 3
            // decimal places.
            Assert.Equal(0.75f, Host.Find("clouds").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime, 3);
        }

        static void StartLevel()
        {
            TestGame.Start("Level_1");
            Host.Click(Host.Find("UI/StartPanel/close_button"));
            // The next button is clicked until the dialog panel deactivates, which leaves the
            // level ready for input.
            while (Host.Find("UI/DialogPanel").activeSelf)
                Host.Click(Host.Find("UI/DialogPanel/next_button"));
        }

        static Color Tint(string path)
        {
            // The tint is read from the renderer's property block rather than its material, under
            // the _TintColor property.
            var block = new MaterialPropertyBlock();
            Host.Find(path).GetComponent<Renderer>().GetPropertyBlock(block);
            return block.GetColor(Shader.PropertyToID("_TintColor"));
        }

        /// <summary>A refused click flashes the image red three times, then its normal tint; a paid one makes it jump back to its rest scale.</summary>
        [Fact]
        public void HitImage_RefusedClickFlashesRedThriceThenNormal_PaidClickJumps()
        {
            StartLevel();
            // The house click is refused. At 0.2 s and again at 1.2 s the red channel is above
            // 0.6, and by 1.9 s the tint is back to gray.
            Host.Click(Host.Find("house"));
            Host.RunSeconds(0.2f);
            Assert.True(Tint("house/image").r > 0.6f);
            Host.RunSeconds(1);
            Assert.True(Tint("house/image").r > 0.6f);
            Host.RunSeconds(0.7f);
            Assert.Equal(Color.gray, Tint("house/image"));

            Transform bush = Host.Find("bush/image").transform;
            Host.Click(bush.parent.gameObject);
            // Right after the paid click, the bush image's scale is away from 1, and within 0.6
            // seconds it returns to exactly one.
            Assert.NotEqual(1f, bush.localScale.x);
            Host.RunSeconds(0.6f);
            Assert.Equal(Vector3.one, bush.localScale);
        }

        /// <summary>A holder nested in another keeps its own texture on its own renderer.</summary>
        [Fact]
        public void PropertyBlockHolder_ANestedHolderKeepsItsTexture()
        {
            TestGame.Start("Puzzle");
            GameObject outer = new GameObject("outer");
            outer.AddComponent<SpriteRenderer>();
            GameObject inner = new GameObject("inner");
            inner.transform.SetParent(outer.transform, false);
            Renderer innerRenderer = inner.AddComponent<SpriteRenderer>();
            // The inner holder is added before the outer one. Each renderer's block still reports
            // its own texture name.
            inner.AddComponent<PropertyBlockHolder>().MainTex = new Texture2D(4, 4, TextureFormat.DXT1, false) { name = "inner_tex" };
            outer.AddComponent<PropertyBlockHolder>().MainTex = new Texture2D(4, 4, TextureFormat.DXT1, false) { name = "outer_tex" };
            Assert.Contains("_MainTex=inner_tex", Host.PropertyBlock(innerRenderer));
            Assert.Contains("_MainTex=outer_tex", Host.PropertyBlock(outer.GetComponent<Renderer>()));
        }

        [Fact]
        public void LevelEffects_FireworksChainScaledToItsTimeAndSwitchArrowTurns()
        {
            StartLevel();

            // The Button< click turns the arrow to about 45 degrees within 2 seconds.
            Host.Click(Host.Find("Button<"));
            Host.RunSeconds(2);
            Assert.InRange(Host.Find("arrow").transform.rotation.eulerAngles.z, 44f, 46f);

            // Delays 1, 3 and a missing one (1) scaled to 3 seconds: 0.6, 1.8, 0.6.
            CLevelController.Instance.SetLevelComplete();
            // The cumulative start times are 0.6, 2.4 and 3.0. Each check runs 0.1 s after one
            // firework is due and before the next.
            Host.RunSeconds(0.7f);
            Assert.True(Host.Find("firework_1").activeSelf);
            Assert.False(Host.Find("firework_2").activeSelf);
            Host.RunSeconds(1.8f);
            Assert.True(Host.Find("firework_2").activeSelf);
            Assert.False(Host.Find("firework_3").activeSelf);
            Host.RunSeconds(0.6f);
            Assert.True(Host.Find("firework_3").activeSelf);

            // A looping chain with no delays runs one pass a frame.
            ChainOfInteraction chain = Host.Find("fireworks").GetComponent<ChainOfInteraction>();
            int passes = 0;
            // The listener counts passes and throws after 100, so a chain that never yields a
            // frame fails instead of hanging.
            chain.Interactions[0].AddListener(() => { if (++passes > 100) throw new System.InvalidOperationException("the chain holds the frame"); });
            chain.IsLoop = true;
            // Three zero delays make every step of the looping chain run without waiting.
            chain.Times = new float[3];
            chain.StartInteraction();
            Host.Frames(3);
            // Four passes over three frames is one pass a frame plus one more, far below the 100
            // guard.
            Assert.Equal(4, passes);
        }

        [Fact]
        public void Helper3D_ShowsOneModelWithItsTextureFromDisk()
        {
            TestGame.Start("Helper3D");
            Assert.Equal("corn", TextOf("UsingTextures/name"));
            Mesh cone = Host.Find("3D/corn/mesh").GetComponent<MeshFilter>().sharedMesh;
            // The corn mesh has 21 vertices and 90 triangle indices, which is 30 triangles. Its
            // texture is 64 pixels wide.
            Assert.Equal(21, cone.vertices.Length);
            Assert.Equal(90, cone.triangles.Length);
            Assert.Equal(64, Host.Find("3D/corn/mesh").GetComponent<PropertyBlockHolder>().MainTex.width);

            // Dropdown value 1 hides corn, shows corn_low, renames the label, and loads a
            // 32-pixel-wide texture.
            Host.Find("Helper3D").GetComponentInChildren<Dropdown>().value = 1;
            Assert.False(Host.Find("3D/corn").activeSelf);
            Assert.True(Host.Find("3D/corn_low").activeSelf);
            Assert.Equal("corn_low", TextOf("UsingTextures/name"));
            Assert.Equal(32, Host.Find("3D/corn_low/mesh").GetComponent<PropertyBlockHolder>().MainTex.width);

            Host.KeyDown(KeyCode.LeftArrow);
            Host.RunSeconds(1);
            // After a left-arrow press, one second turns corn_low to about 40 degrees around y.
            Assert.InRange(Host.Find("3D/corn_low").transform.localRotation.eulerAngles.y, 38f, 42f);
        }

        /// <summary>A closed path's join is smooth along the chord of its neighbours, dots[n-2] to dots[1], and as round as its inner dots.</summary>
        [Fact]
        public void Interpolation_ClosedPathJoinFollowsItsNeighbours()
        {
            // The Puzzle scene is loaded only so that its PuzzleScene component can run the
            // coroutine.
            TestGame.Start("Puzzle");
            var path = new Interpolation();
            // The diamond is closed: it starts and ends at zero, with four segments of 1 second
            // each.
            Vector3[] diamond = { Vector3.zero, new Vector3(1, 1), new Vector3(2, 0), new Vector3(1, -1), Vector3.zero };
            IEnumerator walk = path.GetEnumerator(diamond, new float[] { 1, 1, 1, 1 });
            Host.Find("Puzzle").GetComponent<PuzzleScene>().StartCoroutine(walk);
            Host.Frames(2);
            Assert.True(path.isActiv);
            // The neighbours of the join are (1,-1) and (1,1), so the chord is vertical and the
            // x/y speed ratio stays near 0.
            Assert.InRange(path.CurentSpeed.x / path.CurentSpeed.y, -0.1f, 0.1f);
            // Its control point sits a quarter of that chord out, as at the inner dots: 3 * 0.5.
            Assert.InRange(path.CurentSpeed.y, 1.4f, 1.6f);

            // Twelve seconds outlasts the four one-second segments, so the walk ends back at zero.
            Host.RunSeconds(12);
            Assert.False(path.isActiv);
            Assert.Equal(Vector3.zero, path.CurentPosition);
            // A two-dot path with a single time gives a null enumerator.
            Assert.Null(path.GetEnumerator(new[] { Vector3.zero, Vector3.one }, new float[] { 1 }));
        }
    }
}
