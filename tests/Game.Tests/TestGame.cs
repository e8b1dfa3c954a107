/*
 * Shared setup for the headless tests. Start resets Host, moves the working directory and Host's
 * project root to the repo root, points profile storage at a new temp folder, registers the
 * scenes, and runs one frame of the requested scene. ExceptionsDuring and Stock are read-only
 * helpers used after that. The assembly attribute turns off parallel test runs, because all of
 * this is static state.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game headless at a scene, on a fresh profile folder, from the repo root.</summary>
    public static class TestGame
    {
        public static string Root { get { return RepoRoot(); } }

        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, and two levels up is
        /// taken as the repo root. If that folder has no "assets", the GAME_ROOT environment
        /// variable is used instead.
        /// </summary>
        static string RepoRoot([CallerFilePath] string file = "")
        {
            string dir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
            if (!Directory.Exists(Path.Combine(dir, "assets")))
                dir = Environment.GetEnvironmentVariable("GAME_ROOT");
            return dir;
        }

        public static void Start(string scene)
        {
            Host.Reset();
            Directory.SetCurrentDirectory(Root);
            Host.ProjectRoot = Root;
            // The "N" format gives 32 hex digits without dashes, so each Start gets its own new,
            // empty profile folder.
            string profiles = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(profiles);
            game.CProfileManager.ProfilesDirectory = profiles;
            Scenes.RegisterAll();
            Host.LoadScene(scene);
            Host.Frame();
        }

        /// <summary>Runs the steps and returns the exceptions the engine logged meanwhile.</summary>
        public static System.Collections.Generic.List<string> ExceptionsDuring(Action steps)
        {
            var exceptions = new System.Collections.Generic.List<string>();
            // Only log lines beginning with "Exception" are kept. The finally block restores
            // Console.WriteLine even if steps throws.
            Host.LogSink = line => { if (line.StartsWith("Exception")) exceptions.Add(line); };
            try { steps(); }
            finally { Host.LogSink = Console.WriteLine; }
            return exceptions;
        }

        /// <summary>The HUD count of a base resource (0 while its slot is unused).</summary>
        public static int Stock(string resource)
        {
            Transform inventory = Host.Find("UI/HUD/inventory").transform;
            // Only the first six inventory slots are searched. A slot matches by its icon's sprite
            // name, and its count is parsed from the text on its second child.
            for (int i = 0; i < 6; i++)
            {
                Transform slot = inventory.GetChild(i);
                if (slot.gameObject.activeSelf && slot.Find("icon").GetComponent<Image>().sprite.name == resource)
                    return int.Parse(slot.GetChild(1).GetComponent<Text>().text);
            }
            return 0;
        }
    }
}
