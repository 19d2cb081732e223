// The start: does Unity's part for the first scene (the launch page) and no more.
// It builds the launch scene's object with LanchPageViewController, runs frames on the engine
// stand-in and prints the game's log until the game has moved on to HomePage.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        Host.Echo = true;
        Host.Reset();
        Host.RegisterScene("LanchPage", () => new GameObject("LanchPage").AddComponent<LanchPageViewController>());
        SceneManager.LoadScene("LanchPage");
        bool home = Host.RunUntil(() => SceneManager.GetActiveScene().name == "HomePage", 60f);
        Host.Run(1f);
        Console.WriteLine("Saved data: " + Application.persistentDataPath);
        Console.WriteLine(home ? "Reached HomePage." : "Did not reach HomePage.");
        return home ? 0 : 1;
    }
}
