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

    /// <summary>Boots at scene 0 (then the named scene); keepData starts on the saves of the last run.</summary>
    public static string Start(string scene = null, bool keepData = false)
    {
        if (!keepData || DataDir == null)
        {
            DataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
        }
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Engine.Log = TextWriter.Null;
        foreach (Assembly a in new[] { typeof(UserData).Assembly, typeof(Muneris).Assembly })
            foreach (Type t in a.GetTypes().Where(t => t.Namespace == null && !t.ContainsGenericParameters))
                ResetStatics(t);
        Program.Boot(scene);
        return Show();
    }

    static void ResetStatics(Type t)
    {
        foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
    }

    public static string Run(string command) { return Commands.Run(command); }
    public static string Show() { return Commands.Show(); }

    /// <summary>Simulates the process ending and the game starting again on the same saves.</summary>
    public static string Restart(string scene = null)
    {
        Application.Quit();
        return Start(scene, true);
    }
}
