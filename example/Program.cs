using System;
using System.IO;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The engine's part: registers the scenes, opens LoadMenuScene as the game does, then runs the
    /// typed commands of standard input, one a line, until quit, end of input or Application.Quit.
    /// </summary>
    public static class Program
    {
        /// <summary>An argument names the build's flags, e.g. "STANDART, CHEATS"; the default is a standard build.</summary>
        public static void Main(string[] args)
        {
            if (args.Length > 0)
                MenuScenes.BuildType = (game.BUILDS_TYPE)Enum.Parse(typeof(game.BUILDS_TYPE), string.Join(" ", args));
            Directory.SetCurrentDirectory(RepoRoot());
            Host.ProjectRoot = Directory.GetCurrentDirectory();
            Scenes.RegisterAll();
            Host.LoadScene("LoadMenuScene");
            Host.Frame();

            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!Commands.Run(line))
                    break;
            }
            if (Host.QuitRequested)
                Console.WriteLine("Application.Quit");
        }

        /// <summary>The folder holding assets/: the current directory or one above it, else one above the executable.</summary>
        static string RepoRoot()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (string dir = start; dir != null; dir = Path.GetDirectoryName(dir))
                {
                    if (Directory.Exists(Path.Combine(dir, "assets")))
                        return dir;
                }
            }
            return Directory.GetCurrentDirectory();
        }
    }
}
