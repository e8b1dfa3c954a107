/*
 * Builds three mini-game scenes in code and registers each builder with Host under a scene name.
 * Every builder makes its objects through Child, and Label or Picture add a Text, or an Image with
 * a blank sprite named after the object. BuildBangGame wires a BangGameController to six spots,
 * two target prefabs and a bang prefab, then adds a UI of timer, star score, play button and
 * hidden result panel. BuildPuzzle lays out nine dimmed parts, and BuildHelper3D makes two cone
 * models, a texture label and a viewer with a dropdown.
 */
using System.Collections.Generic;
using BangGame;
using game;
using MiniGame;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The mini-game scenes: the Bang shooting gallery, the puzzle of parts won, and the 3D model viewer.</summary>
    public static class MiniGameScenes
    {
        public static void Register()
        {
            Host.RegisterScene("BangGame", BuildBangGame);
            Host.RegisterScene("Puzzle", BuildPuzzle);
            Host.RegisterScene("Helper3D", BuildHelper3D);
        }

        /// <summary>
        /// A null parent leaves the object at the scene root. Passing false to SetParent keeps the
        /// local transform, so x and y become the local position with z at 0.
        /// </summary>
        static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y);
            return go;
        }

        static Text Label(GameObject parent, string name, string text)
        {
            Text t = Child(parent, name).AddComponent<Text>();
            t.text = text;
            return t;
        }

        static Image Picture(GameObject parent, string name)
        {
            Image image = Child(parent, name).AddComponent<Image>();
            image.sprite = Art.Blank(name);
            return image;
        }

        static void BuildBangGame()
        {
            GameObject camera = Child(null, "Main Camera");
            // The default camera looks along +z, so placing it at z = -10 puts the objects at z =
            // 0 in front of it.
            camera.transform.position = new Vector3(0, 0, -10);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            GameObject root = Child(null, "BangGame");
            BangGameController controller = root.AddComponent<BangGameController>();
            Child(root, "Targets");

            // Six spots in two rows; a spot's scale is its target's scale.
            GameObject places = Child(root, "Places");
            // i % 3 picks the column and i < 3 the row. For example, i = 0 gives (-5, 1) and i = 4
            // gives (0, -3).
            for (int i = 0; i < 6; i++)
                controller.Positions.Add(Child(places, "place_" + (i + 1), -5 + (i % 3) * 5, i < 3 ? 1 : -3).transform);

            // Digit 1: a duck, which scores and holds its spot; digit 2: a hen, which must not be hit.
            controller.TargetPrefab = new List<Target> { TargetPrefab("duck", true), TargetPrefab("hen", false) };
            controller.Pattern = new List<int> { 1, 11, 21, 111, 12, 211, 1121 };
            controller.PatternTime = 2;

            GameObject bang = Host.CreatePrefab("bang");
            bang.AddComponent<SpriteRenderer>().sprite = Art.Blank("bang");
            controller.prefabBang = bang;

            GameObject ui = Child(root, "Minigame_Interface");

            // CountDownTimer: its Images in order are the frame, the red trail and the fill.
            GameObject timer = Child(ui, "Timer", -6, 4);
            timer.AddComponent<Image>().sprite = Art.Blank("timer_frame");
            Picture(timer, "timer_red");
            Picture(timer, "timer_fill");
            Label(timer, "time", "");
            GameObject penalty = Child(timer, "penalty");
            penalty.AddComponent<Animator>();
            penalty.SetActive(false);
            // Added after its children exist, because Unity runs Awake during AddComponent on an
            // active object and any lookup of them there then finds them.
            timer.AddComponent<CountDownTimer>();

            // StarScore: its Animators in order are bronze, silver, gold and the duck; silver and gold wake when won.
            GameObject stars = Child(ui, "StarScore", 6, 4);
            StarScore score = stars.AddComponent<StarScore>();
            score.NeedToGold = 20;
            foreach (string star in new[] { "star_bronze", "star_silver", "star_gold", "gold_duck" })
            {
                GameObject s = Child(stars, star);
                s.AddComponent<SpriteRenderer>().sprite = Art.Blank(star);
                s.AddComponent<Animator>().enabled = star == "star_bronze" || star == "gold_duck";
            }
            Label(stars, "count", "");

            GameObject play = Child(ui, "Play");
            play.AddComponent<Image>().sprite = Art.Blank("play");
            Button playButton = play.AddComponent<Button>();
            playButton.onClick.AddListener(controller.Play);
            // Listeners run in the order added, so Play starts before the button hides itself and
            // cannot be pressed again.
            playButton.onClick.AddListener(() => play.SetActive(false));

            GameObject result = Child(ui, "level_result_panel");
            ResultPanel panel = result.AddComponent<ResultPanel>();
            panel.title = Label(result, "title", "");
            panel.time_text = Label(result, "time_text", "");
            GameObject medals = Child(result, "medals");
            for (int i = 1; i <= 3; i++)
                Picture(medals, "medal_" + i);
            // Hidden only after its title, time text and medals are made.
            result.SetActive(false);
        }

        /// <summary>
        /// Makes a target prefab: scores sets isBlockPlace and chooses AddScore or SubScore as the
        /// single Effect listener. A child named look gets an Animator whose controller has an idle
        /// and a bang state and a bang trigger.
        /// </summary>
        static Target TargetPrefab(string name, bool scores)
        {
            GameObject go = Host.CreatePrefab(name);
            go.AddComponent<SpriteRenderer>().sprite = Art.Blank(name);
            go.AddComponent<PolygonCollider2D>();
            Target target = go.AddComponent<Target>();
            target.isBlockPlace = scores;
            // A fresh event, so the prefab carries no listener other than the one added below.
            target.Effect = new UnityEvent();
            if (scores)
                target.Effect.AddListener(target.AddScore);
            else
                target.Effect.AddListener(target.SubScore);

            GameObject look = new GameObject("look");
            look.transform.SetParent(go.transform, false);
            look.AddComponent<Animator>().controller = new AnimatorController()
                .State("idle", 0, true).State("bang").Trigger("bang", "bang");
            return target;
        }

        /// <summary>Parts are named after the level medals: a level won is a part won.</summary>
        static void BuildPuzzle()
        {
            GameObject root = Child(null, "Puzzle");
            PuzzleScene puzzle = root.AddComponent<PuzzleScene>();
            GameObject parts = Child(root, "parts");
            for (int i = 1; i <= 9; i++)
            {
                Image part = Picture(parts, "level" + i + "_medal");
                // Integer division lays the parts in a 3 by 3 grid with a spacing of 2. For
                // example, i = 1 gives (-2, 2), i = 5 gives (0, 0) and i = 9 gives (2, -2).
                part.transform.localPosition = new Vector3((i - 1) % 3 * 2 - 2, 2 - (i - 1) / 3 * 2);
                // Half-transparent black marks a part as not yet won.
                part.color = new Color(0f, 0f, 0f, 0.5f);
            }
            puzzle.partsHolder = parts;
        }

        /// <summary>The model viewer: models under "3D", a cone each, textured from assets/textures.</summary>
        static void BuildHelper3D()
        {
            GameObject models = Child(null, "3D");
            Model(models, "corn", 10);
            // The low version, with 5 subdivisions against 10, starts inactive, so only corn shows
            // at first.
            Model(models, "corn_low", 5).SetActive(false);

            GameObject textures = Child(null, "UsingTextures");
            Label(textures, "name", "");

            GameObject viewer = Child(null, "Helper3D");
            viewer.AddComponent<Helper3D>();
            Child(viewer, "Models").AddComponent<Dropdown>();
        }

        static GameObject Model(GameObject models, string name, int subdivisions)
        {
            GameObject model = Child(models, name);
            GameObject mesh = Child(model, "mesh");
            mesh.AddComponent<MeshFilter>();
            mesh.AddComponent<MeshRenderer>();
            mesh.AddComponent<Corn>().subdivisions = subdivisions;
            // The placeholder texture takes the model's name, which ties each model to a texture
            // name.
            mesh.AddComponent<PropertyBlockHolder>().MainTex = new Texture2D(4, 4, TextureFormat.DXT1, false) { name = name };
            return model;
        }
    }
}
