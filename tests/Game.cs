// Test helper: starts the game through the host in a fresh data folder with the program's static
// state as at process start, and runs host commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    public static string DataDir;
    /// <summary>What the game and the stand-ins logged since the last start.</summary>
    public static StringWriter Log;

    /// <summary>Boots at scene 0 (then the named scene); keepData starts on the saves of the last run.</summary>
    public static string Start(string scene = null, bool keepData = false)
    {
        if (!keepData || DataDir == null)
        {
            DataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
        }
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Log = new StringWriter();
        Engine.Log = Log;
        if (initial == null)
            initial = new[] { typeof(UserData).Assembly, typeof(Muneris).Assembly }.SelectMany(a => a.GetTypes())
                .Where(t => t.Namespace == null && !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
        // The program's static state as at process start; collections start again from their (empty) first value.
        foreach (var kv in initial)
            kv.Key.SetValue(null, kv.Value is ICloneable c ? c.Clone() : kv.Value);
        Program.Boot(scene);
        return Show();
    }

    static System.Collections.Generic.Dictionary<FieldInfo, object> initial;

    public static string Run(string command) { return Commands.Run(command); }

    /// <summary>Runs commands one after another and returns what the last printed.</summary>
    public static string Run(params string[] commands)
    {
        string last = string.Empty;
        foreach (string c in commands) last = Commands.Run(c);
        return last;
    }

    /// <summary>
    /// A saved progress with every level of the section up to unlockLevel playable, then a restart
    /// on it; bought hands the game a paid purchase first, as only a test may.
    /// </summary>
    public static void Unlock(int section, int unlockLevel, bool bought = false)
    {
        Start();
        if (bought) GameObject.Find("EventHandler").SendMessage("onPurchaseSucceeded", "full_version");
        UserData.g_UnlockSectionIndex = section;
        UserData.g_UnlockLevelIndex = unlockLevel;
        UserData.g_CurSectionIndex = section;
        UserData.SaveUserData();
        Restart();
    }

    /// <summary>From the main menu as a player: Play, the level's button in level select, Start, and the load.</summary>
    public static string PlayLevel(int section, int level)
    {
        Unlock(section, System.Math.Max(level, 1));
        return FromMenu(level);
    }

    /// <summary>From the main menu of the current run: Play, the level's button, Start, and the load.</summary>
    public static string FromMenu(int level)
    {
        Run("tap PlayB", "wait 1", "tap Level" + (level + 1), "tap StartB", "wait 5");
        return Show();
    }

    /// <summary>The show line of the first object with that name (or an empty string).</summary>
    public static string Line(string shown, string name)
    {
        return shown.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(name + " ")) ?? string.Empty;
    }

    public static int Count(string shown, string name)
    {
        return shown.Split('\n').Count(l => l.Trim().StartsWith(name + " "));
    }

    public static GameObject Player { get { return LevelManager.GetInstance().player; } }
    public static InGameData Data { get { return InGameData.instance; } }
    public static string Show() { return Commands.Show(); }

    /// <summary>Simulates the process ending and the game starting again on the same saves.</summary>
    public static string Restart(string scene = null)
    {
        Application.Quit();
        return Start(scene, true);
    }
}
