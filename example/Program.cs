// The console loop: starts the game as the Unity player would, then reads one player input per line.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The engine reads UNITY_PERSISTENT_DATA_PATH itself; only say where the save goes.
            string persistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            if (!string.IsNullOrEmpty(persistent)) Console.WriteLine("persistent data: " + persistent);

            Host.Setup();
            string scene = SceneManager.GetActiveScene().name;
            Console.WriteLine("scene: " + scene);
            // The splash screen waits a while, then loads the menu (at most ~15 s of game time).
            if (!Host.RunUntilScene("MENU", 15f)) Console.WriteLine("the menu did not come up");
            else Console.WriteLine("scene: " + (scene = "MENU"));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Host.Command(line, Console.Out)) return 0;
                // Says so when the player's input has led to another scene.
                if (SceneManager.GetActiveScene().name != scene) Console.WriteLine("scene: " + (scene = SceneManager.GetActiveScene().name));
            }
            // The end of the input quits (the game saves on quit).
            if (!EngineLoop.QuitRequested) Application.Quit();
            return 0;
        }
    }
}
