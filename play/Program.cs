using System;
using UnityEngine;

namespace Play
{
    /// <summary>The start: does Unity's part, building the scenes in code, stepping frames and reading typed commands.</summary>
    public static class Program
    {
        public static void Main()
        {
            Engine.Log = Console.WriteLine;
            PlayerPrefs.Open("PlayerPrefs.txt");
            Scenes.Register();
            Engine.LoadScene(0);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
                Commands.Execute(line);
        }
    }
}
