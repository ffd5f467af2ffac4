// The console host: it does the engine's part. It registers the scene and prefab builders, boots
// the first scene (then the one named on the command line), runs frames and takes one command a
// line from standard input in place of taps.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Boot(args.Length > 0 ? args[0] : null);
        Console.WriteLine("scene " + Application.loadedLevelName + " ready; type help for the commands");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            Console.Write(Commands.Run(line));
        }
        if (!Engine.QuitRequested) Application.Quit();
        return 0;
    }

    /// <summary>Starts the game as the device does, at scene 0, then loads the named scene if any.</summary>
    public static void Boot(string scene)
    {
        Scenes.Register();
        Engine.Reset();
        Engine.LoadNow("0", false);
        Engine.Step();
        if (!string.IsNullOrEmpty(scene) && scene != "0")
        {
            Engine.LoadNow(scene, false);
            Engine.Step();
        }
        Engine.Run(1f);
    }
}

/// <summary>Every builder the host registers.</summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.Scenes.Clear();
        Engine.Prefabs.Clear();
        MenuScenes.Register();
        PlayScenes.Register();
        CutScenes.Register();
    }
}
