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
            // The engine reads UNITY_PERSISTENT_DATA_PATH itself; only tell where the save goes.
            string persistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            if (!string.IsNullOrEmpty(persistent)) Console.WriteLine("persistent data: " + persistent);

            Host.Setup();
            // The splash screen waits a while, then loads the menu.
            int frames = (int)(15f / EngineLoop.FrameStep);
            for (int i = 0; i < frames && SceneManager.GetActiveScene().name != "MENU"; i++)
                EngineLoop.Tick();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Host.Command(line, Console.Out)) return 0;
            }
            // The end of the input quits.
            Application.Quit();
            EngineLoop.Tick();
            return 0;
        }
    }
}
