using game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The small effects that sit in the map and the level scenes (birds, animals, water, blinking,
    /// parallax, the rail switch arrow, the income pop-up, the tip, the fireworks chain). Each call
    /// creates them in the scene being built.
    /// </summary>
    public static class Effects
    {
        public static void AddToMap()
        {
            GameObject bird = Piece("bird", null, 0, 0);
            bird.AddComponent<Animator>().controller = Walker();
            bird.AddComponent<BaseBird>().speed = 1f;

            GameObject water = Piece("water", null, 0, -4);
            BGWaterAnimator waterAnimator = water.AddComponent<BGWaterAnimator>();
            waterAnimator.AnimationTextures = new Texture[4];
            for (int i = 0; i < 4; i++)
                waterAnimator.AnimationTextures[i] = new Texture2D(64, 64, TextureFormat.DXT1, false) { name = "water_" + i };

            GameObject glow = Piece("glow", null, 0, 0);
            glow.AddComponent<AlphaBlinker>().CycleTime = 2;

            GameObject clouds = Piece("clouds", null, 0, 3);
            clouds.AddComponent<Animator>().controller = new AnimatorController().State("Parallax", 0, true);
            clouds.AddComponent<ParallaxController>();
        }

        public static void AddToLevel()
        {
            GameObject sheep = Piece("sheep", null, 3, -2);
            sheep.AddComponent<Animator>().controller = Walker();
            BaseAnimal animal = sheep.AddComponent<BaseAnimal>();
            animal.width = 2;
            animal.height = 1;

            // The rail switch: the arrow turns to the button last pressed.
            GameObject railSwitch = new GameObject("rail_switch");
            railSwitch.transform.position = new Vector3(-4, 2);
            GameObject left = Piece("Button<", railSwitch, -1, 0);
            GameObject straight = Piece("Button|", railSwitch, 1, 0);
            GameObject arrow = Piece("arrow", railSwitch, 0, 0);
            Piece("arrow_left", arrow, -0.3f, 0);
            Piece("arrow_right", arrow, 0.3f, 0);
            MiddleImageAnimator arrowAnimator = arrow.AddComponent<MiddleImageAnimator>();
            LevelCommon.Set(arrowAnimator, "RotationSpeed", 1f);
            Button leftButton = left.AddComponent<Button>();
            leftButton.onClick.AddListener(() => arrowAnimator.SetFirstState(0));
            leftButton.onClick.AddListener(() => arrowAnimator.SetSecondState(0));
            Button straightButton = straight.AddComponent<Button>();
            straightButton.onClick.AddListener(() => arrowAnimator.SetFirstState(1));
            straightButton.onClick.AddListener(() => arrowAnimator.SetSecondState(1));

            GameObject income = new GameObject("IncomeText");
            income.AddComponent<Text>();
            new GameObject("icon").AddComponent<Image>().transform.SetParent(income.transform, false);
            income.AddComponent<CIncomeText>();
            income.SetActive(false);

            GameObject tip = new GameObject("Tip");
            tip.AddComponent<Tip>();
            foreach (string name in new[] { "Name", "Text", "Result" })
                new GameObject(name).AddComponent<Text>().transform.SetParent(tip.transform, false);

            // Fireworks go off one after another when the level is complete.
            GameObject fireworks = new GameObject("fireworks");
            ChainOfInteraction chain = fireworks.AddComponent<ChainOfInteraction>();
            chain.FullTime = 3;
            chain.Times = new float[] { 1, 3 };
            chain.Interactions = new UnityEvent[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject shot = Piece("firework_" + (i + 1), fireworks, i * 2 - 2, 3);
                shot.SetActive(false);
                chain.Interactions[i] = new UnityEvent();
                chain.Interactions[i].AddListener(() => shot.SetActive(true));
            }
            Host.Find("LevelConfig").GetComponent<CLevelConfig>().EndLevelEvent.AddListener(chain.StartInteraction);
        }

        /// <summary>The walk of a bird or an animal: BaseAnimal sets its speed and, where declared, its facing.</summary>
        static AnimatorController Walker()
        {
            return new AnimatorController().State("idle", 0, true)
                .Parameter("speed", AnimatorControllerParameterType.Float)
                .Parameter("h_orientation", AnimatorControllerParameterType.Float)
                .Parameter("v_orientation", AnimatorControllerParameterType.Float);
        }

        static GameObject Piece(string name, GameObject parent, float x, float y)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y);
            go.AddComponent<SpriteRenderer>().sprite = Art.Blank(name);
            return go;
        }
    }
}
