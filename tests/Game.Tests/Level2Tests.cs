/*
 * Plays Level_2 and Level_3 through the test host, one feature per test: most tests load the scene
 * with a Start that also clears the intro and any ice, give resources through CLevelController,
 * click or hover objects and run simulated time, then assert on stocks, UI text and object state.
 * Click first moves the mouse to the object's screen point through the main camera, so code that
 * reads the pointer position sees it over the object. Unlike Level1Tests, RunUntil here only
 * waits, in quarter-second steps, and never asserts, so the tests check the outcome themselves
 * after each wait.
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
    /// <summary>Level_2 (special objects, obstacles, market and older objects) and Level_3 (railroad).</summary>
    [Collection("engine")]
    public class Level2Tests
    {
        /// <summary>
        /// Loads the level, closes the start panel, reads the dialogue to its end and breaks the ice
        /// that falls at once on a random freezable building, so each test starts alike.
        /// </summary>
        static void Start(string scene)
        {
            TestGame.Start(scene);
            Host.Click(Host.Find("UI/StartPanel/close_button"));
            while (Host.Find("UI/DialogPanel").activeSelf)
                Host.Click(Host.Find("UI/DialogPanel/next_button"));
            GameObject ice = Host.Find("Ice(Clone)");
            // A Unity object converts to false when null or destroyed, so the click runs only when
            // the ice exists.
            if (ice)
                Host.Click(ice);
        }

        /// <summary>A click with the pointer over the object, as the player makes it.</summary>
        static void Click(string path, int button = 0)
        {
            GameObject go = Host.Find(path);
            // Camera.main projects the object's world position to the screen, so code that reads
            // the mouse position sees the pointer over the object.
            Host.MousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
            Host.Click(go, button);
        }

        static void Hover(string path)
        {
            Host.Pointed = Host.Find(path);
            // One frame lets the level notice the new pointed object before the test reads
            // anything.
            Host.Frame();
        }

        static string Text(string path) { return Host.Find(path).GetComponent<Text>().text; }

        static void Give(string resource, int count)
        {
            // First throws when no base resource has that name, so a wrong name fails the test at
            // once.
            Sprite sprite = ResourceList.BaseResources.First(s => s.name == resource);
            CLevelController.Instance.AddResource(new ResourceList(new KeyValuePair<Sprite, int>(sprite, count)));
        }

        static T Of<T>(string path) { return Host.Find(path).GetComponent<T>(); }

        static void RunUntil(System.Func<bool> done, float seconds)
        {
            // Steps of 0.25 s, at most seconds × 4 of them (30 gives 120); it returns without
            // asserting, so callers check the outcome themselves.
            for (float t = 0; t < seconds && !done(); t += 0.25f)
                Host.RunSeconds(0.25f);
        }

        [Fact]
        public void Workshop_CallsAWorkerPerSlot_AndEachCyclePaysEveryWorkersShare()
        {
            Start("Level_2");
            Click("Workshop");
            // Two clicks call two workers, one per slot.
            Click("Workshop");
            RunUntil(() => Stock("gold_res") > 0, 30);
            // The first payment is 10 gold with both workers at work.
            Assert.Equal(10, Stock("gold_res"));
            // The coin effect is created as a clone under the workshop and is playing when the
            // gold arrives.
            Assert.True(Of<ParticleSystem>("Workshop/coins_fx(Clone)").isPlaying);
        }

        [Fact]
        public void Workshop_ClickWithAFreeSlotGoesOn_ClickOnAFullWorkshopShowsTheDeficit()
        {
            Start("Level_2");
            Click("Workshop");
            // After one click the bubble still shows income, since a slot is free.
            Assert.True(Host.Find("UI/bubble/income").activeSelf);
            Click("Workshop");
            Click("Workshop");
            Assert.False(Host.Find("UI/bubble/income").activeSelf);
            // After three clicks the workshop is full: the bubble drops its income row and the
            // HUD's workers slot reads 1/3.
            Assert.Equal("1/3", Text("UI/HUD/inventory/workers/resourse_text_6"));
        }

        [Fact]
        public void Forge_ClicksFillItsBar_PaysOncePerRun_StopsAfterThreeRuns_AndEachRunUpgradesTheWorkshop()
        {
            Start("Level_2");
            Give("gold_res", 20);
            for (int i = 0; i < 10; i++)
                Click("Forge");
            // Of the 20 gold, 5 is left after ten clicks: three runs at 5 each, 20 − 15 = 5, and
            // the clicks beyond the third run take nothing.
            Assert.Equal(5, Stock("gold_res"));
            // After its third run the forge has no current state and its marker shows runs_left_0.
            Assert.Null(Of<StateController>("Forge").CurrentState);
            Assert.Equal("runs_left_0", Of<SpriteRenderer>("Forge/runs_left").sprite.name);
            // GetComponentsInChildren with true counts inactive renderers too; five worker icons
            // are expected on the upgraded workshop.
            Assert.Equal(5, Host.Find("Workshop/image").GetComponentsInChildren<SpriteRenderer>(true).Count(r => r.name.StartsWith("WorkerIcon")));
            Hover("Workshop");
            Assert.Equal("15", Text("UI/bubble/now/text0"));
            // Hovering the workshop shows its income now and after the next upgrade, 15 and 20.
            Assert.Equal("20", Text("UI/bubble/after/text0"));
        }

        [Fact]
        public void Guild_PanelChoiceRunsThatVariant_BankAddsTheGoldBonus_ThenTheStageIsRestored()
        {
            Start("Level_2");
            Give("wood_res", 5);
            Click("Guild");
            Transform choices = Host.Find("UI/BuildingPanel/panel/choices").transform;
            // The panel offers two variants; the first is picked.
            Assert.Equal(2, choices.childCount);
            Host.Click(choices.GetChild(0).gameObject);
            // Picking it spends all 5 wood.
            Assert.Equal(0, Stock("wood_res"));
            Sprite gold = ResourceList.BaseResources.First(s => s.name == "gold_res");
            // The wait ends when 10 gold passed through UseAllIncomeResourcesBonus comes back as
            // 15, a bonus of 5 while the bank runs.
            RunUntil(() => CLevelController.Instance.UseAllIncomeResourcesBonus(gold, 10) == 15, 30);
            Host.Frame();
            // One frame later the bonus still gives 15.
            Assert.Equal(15, CLevelController.Instance.UseAllIncomeResourcesBonus(gold, 10));
            // The Guild's first stage, restored, has an empty price.
            Assert.True(Of<StateController>("Guild").States[0].Price.Resources.IsEmpty());
        }

        [Fact]
        public void Garden_TakesNoClickUntilTheWellIsDug_AndNoUpgradesLeaveOnlyItsFirstStageAndHarvest()
        {
            Start("Level_2");
            Give("stone_res", 5);
            InteractableObject garden = Of<InteractableObject>("Garden");
            // The garden keeps exactly two stages, plant then harvest.
            Assert.Equal(new[] { "plant", "harvest" }, Of<StateController>("Garden").States.Select(s => s.StateName));
            Assert.True(Host.Find("Garden/Stop").activeSelf);
            Click("Garden");
            // While Stop is shown, the click does not make the garden a work target.
            Assert.False(garden.IsWorkTarget);
            Click("Well");
            // Digging the well, paid with the 5 stone given, hides Stop within 30 s.
            RunUntil(() => !Host.Find("Garden/Stop").activeSelf, 30);
            Click("Garden");
            // Now the click is taken.
            Assert.True(garden.IsWorkTarget);
        }

        [Fact]
        public void Rock_BlocksTheRoadToTheChestUntilBroken_ThenTheWorkerStuckThereJoins()
        {
            Start("Level_2");
            InteractableObject chest = Of<InteractableObject>("Chest");
            Click("Chest");
            // The chest refuses the click while the rock is whole.
            Assert.False(chest.IsWorkTarget);
            Click("Rock");
            // Once the rock breaks, the worker stuck behind it joins and the HUD's workers slot
            // reads 4/4.
            RunUntil(() => Text("UI/HUD/inventory/workers/resourse_text_6") == "4/4", 30);
            Assert.Equal("4/4", Text("UI/HUD/inventory/workers/resourse_text_6"));
            CWorker joined = Of<CWorker>("StuckWorker");
            RunUntil(() => joined.IsInHome() && joined.isArrived, 30);
            // The joined worker walks home before the chest is clicked.
            Assert.True(joined.IsInHome() && joined.isArrived);
            int gold = Stock("gold_res");
            Click("Chest");
            Assert.True(chest.IsWorkTarget);
            RunUntil(() => Stock("gold_res") == gold + 20, 30);
            // The chest then pays 20 gold on top of what was in stock.
            Assert.Equal(gold + 20, Stock("gold_res"));
        }

        [Fact]
        public void Forest_ClickCutsTheNearestTree_RightClickCallsOneBack_FogClearedMakesItsCloudsFade()
        {
            Start("Level_2");
            Give("gold_res", 5);
            Click("Forest");
            Click("Forest");
            Click("Forest", 1);
            InteractableObject[] trees = Host.Find("Forest/TreeHolder").GetComponentsInChildren<InteractableObject>();
            // Two clicks and one right click leave exactly one tree working or targeted: 2 − 1 =
            // 1.
            Assert.Equal(1, trees.Count(t => t.IsWorkTarget || t.IsWorkInProgress));
            RunUntil(() => Stock("wood_res") == 5, 30);
            // That one tree yields the 5 wood.
            Assert.Equal(5, Stock("wood_res"));

            Click("Fog");
            InteractableObject[] clouds = Host.Find("Fog/TreeHolder").GetComponentsInChildren<InteractableObject>();
            // Each cloud's collider is disabled once the cloud is cleared.
            RunUntil(() => clouds.All(c => !c.GetComponent<Collider2D>().enabled), 30);
            // Every cloud's sprite alpha ends at 0.
            Assert.All(clouds, c => Assert.Equal(0f, c.GetComponentInChildren<SpriteRenderer>().color.a));
            // None of the 5 gold given is left.
            Assert.Equal(0, Stock("gold_res"));
        }

        [Fact]
        public void Ice_FallsOnAFreezableObject_AndBreaksOnAClick()
        {
            Start("Level_2");
            // 20 s is long enough for new ice to fall after Start broke the first one.
            Host.RunSeconds(20);
            GameObject ice = Host.Find("Ice(Clone)");
            // Casting to Vector2 drops z, and Vector2 == compares approximately (squared distance
            // below 1e-10), so the frozen object is the one at the ice's x and y, whatever its
            // depth.
            GameObject frozen = System.Array.Find(GameObject.FindGameObjectsWithTag("can_freeze"), o => (Vector2)o.transform.position == (Vector2)ice.transform.position);
            // The ice lies nearer the camera, so a click on the frozen object breaks the ice and leaves the object.
            Host.Click(frozen);
            // Assert.False uses the Unity object's bool conversion, which is false once the ice is
            // destroyed.
            Assert.False(ice);
            // The object under the ice is left alone: the click set no work on it.
            Assert.False(frozen.GetComponent<InteractableObject>().IsWorkTarget);
            // Breaking the ice spawns its particles.
            Assert.NotNull(Host.Find("ice_particles(Clone)"));
        }

        /// <summary>A wall and a darkness cut their sprite to a concave outline with an upright edge: the triangles cover it once.</summary>
        [Fact]
        public void WallAndDarkness_TriangulateAConcaveOutlineWithAnUprightEdge()
        {
            TestGame.Start("Level_2");
            // The closing edge from (1, -1) back to (1, 1) is the upright one, and (0.5, -0.5)
            // bends inward, making the outline concave.
            Vector2[] notch = { new Vector2(1, 1), new Vector2(-0.5f, 0), new Vector2(-1, -1), new Vector2(0.5f, -0.5f), new Vector2(1, -1) };
            Sprite art = Of<SpriteRenderer>("Wall").sprite;
            GameObject go = new GameObject("notch_wall");
            Wall wall = go.AddComponent<Wall>();
            wall.spriteRenderer = go.AddComponent<SpriteRenderer>();
            wall.spriteRenderer.sprite = art;
            wall.polygonCollider = go.AddComponent<PolygonCollider2D>();
            wall.polygonCollider.points = notch;
            go = new GameObject("notch_darkness");
            Darknes darkness = go.AddComponent<Darknes>();
            darkness.spriteRenderer = go.AddComponent<SpriteRenderer>();
            darkness.spriteRenderer.sprite = art;
            darkness.polygonCollider = go.AddComponent<PolygonCollider2D>();
            darkness.polygonCollider.points = notch;
            // One frame runs so both components cut their sprites before they are read.
            Host.Frame();
            foreach (Sprite cut in new[] { wall.spriteRenderer.sprite, darkness.spriteRenderer.sprite })
            {
                Vector2[] v = cut.vertices;
                ushort[] t = cut.triangles;
                float outline = 0, triangles = 0;
                // Shoelace sum over the cut sprite's vertices taken as a ring: twice the outline's
                // signed area.
                for (int i = 0; i < v.Length; i++)
                    outline += v[i].x * v[(i + 1) % v.Length].y - v[i].y * v[(i + 1) % v.Length].x;
                for (int i = 0; i < t.Length; i += 3)
                {
                    Vector2 a = v[t[i + 1]] - v[t[i]], b = v[t[i + 2]] - v[t[i]];
                    // Each triangle adds the absolute cross product of two of its edges, twice its
                    // area, so both sums are doubled alike.
                    triangles += Mathf.Abs(a.x * b.y - a.y * b.x);
                }
                // Equal to 3 decimals only if the triangles cover the outline once, with no
                // overlap or gap; for a unit square ring the shoelace gives 2 and its two
                // triangles give 1 + 1.
                Assert.Equal(Mathf.Abs(outline), triangles, 3);
            }
        }

        [Fact]
        public void Railroad_DamageShowsUntilCleared_TrainRunsToTheOpenStationAndBack_TrainsLeaveAtTheEnd()
        {
            Start("Level_3");
            Give("wood_res", 10);
            Give("stone_res", 5);
            Transform train = Host.Find("Railroad/Train").transform;
            // The path ends at point 22 before anything is repaired.
            Assert.Equal(22, Of<Railroad>("Railroad").GetPathEndIndex());
            // The damaged part5 shows rail_1 until it is cleared.
            Assert.Equal("rail_1", Of<SpriteRenderer>("Railroad/PartsHolder/part5/image/Rail").sprite.name);
            Click("Station");
            Host.RunSeconds(10);
            // With the station opened, the train stands at x −8 after 10 s.
            Assert.Equal(-8f, train.position.x);

            Click("Rubble");
            RunUntil(() => Host.Find("UI/LevelResult").activeSelf, 120);
            // Clearing the rubble lets the level end, and part5 is back to rail_0.
            Assert.Equal("rail_0", Of<SpriteRenderer>("Railroad/PartsHolder/part5/image/Rail").sprite.name);
            Host.RunSeconds(15);
            Assert.Equal(20, Stock("gold_res"));
            Assert.True(train.position.x > 12);
            // 15 s after the result the trains have left past x 12 and 20 gold has been paid.
            Assert.True(Host.Find("Railroad/TrainEnd").transform.position.x > 12);
        }

        [Fact]
        public void Market_PanelPickBuysTheChosenResource_ThenItsIncomeIsFreeForTheNextPick()
        {
            Start("Level_2");
            Give("gold_res", 5);
            Click("Market");
            Transform choices = Host.Find("UI/BuildingPanel/panel/choices").transform;
            // The market offers three resources; the first is picked.
            Assert.Equal(3, choices.childCount);
            Host.Click(choices.GetChild(0).gameObject);
            RunUntil(() => Stock("wood_res") == 10, 5);
            Assert.Equal(10, Stock("wood_res"));
            Assert.Equal(0, Stock("gold_res"));
            // The 5 gold buys 10 wood, and the market's current stage then has no income left.
            Assert.True(Of<Market>("Market").CurrentStage.Incom.Resources.IsEmpty());
        }

        [Fact]
        public void MagicMenu_HoverShowsTheCostInTheNeedSlots_PickRunsThatStage()
        {
            Start("Level_2");
            Give("gold_res", 10);
            Assert.False(Host.Find("MagicTower/Menu").activeSelf);
            Click("MagicTower");
            Button[] buttons = Host.Find("MagicTower/Menu").GetComponentsInChildren<Button>();
            Hover("MagicTower/Menu/" + buttons[0].name);
            // Hovering the first button fills the tower menu's need slots with its cost, 10 gold,
            // and its income row with the text of what it gives.
            Assert.Equal("10", Text("MagicTower/Menu/res/need/text0"));
            Assert.Equal("gold_res", Of<Image>("MagicTower/Menu/res/need/icon0").sprite.name);
            Assert.Equal("One more worker", Text("MagicTower/Menu/res/incom/text0"));
            Host.Click(buttons[0].gameObject);
            // Picking it closes the menu.
            Assert.False(Host.Find("MagicTower/Menu").activeSelf);
            RunUntil(() => Text("UI/HUD/inventory/workers/resourse_text_6") == "4/4", 5);
            // The stage adds a worker, so the HUD reads 4/4.
            Assert.Equal("4/4", Text("UI/HUD/inventory/workers/resourse_text_6"));
            Assert.False(buttons[0].interactable);
            // The used choice is disabled and the second stays available.
            Assert.True(buttons[1].interactable);
        }

        [Fact]
        public void OlderObjects_RefusedClickBringsBackNoBubble_BarricadeClearedStopsTakingClicks_PileIsTakenByPointing()
        {
            Start("Level_2");
            Hover("Fog");
            Host.RunSeconds(0.5f);
            Hover("Barricade");
            Click("Barricade");
            // With no wood the barricade click is refused.
            Host.Frame();
            // The Fog's bubble, hidden by leaving it, stays hidden (z -100).
            Assert.Equal(-100, Host.Find("UI/bubble").transform.position.z);
            Give("wood_res", 5);
            Click("Barricade");
            RunUntil(() => !Of<Collider2D>("Barricade").enabled, 5);
            Assert.False(Of<Collider2D>("Barricade").enabled);
            // With 5 wood the barricade is cleared, its collider disabled and the wood spent.
            Assert.Equal(0, Stock("wood_res"));

            Hover("ResourcePile");
            Assert.Equal(5, Stock("stone_res"));
            // Pointing at the pile, with no click, takes its 5 stone and hides its image.
            Assert.False(Host.Find("ResourcePile/image").activeSelf);
        }
    }
}
