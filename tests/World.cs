using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the engine stand-in for a test in frames of 0.02 s, with fresh PlayerPrefs: a scene of the
/// test's own, or the host's scenes driven by the host's typed input.
/// </summary>
static class World
{
    static bool registered;

    public static void Load(Action build)
    {
        Bolt.BoltNetwork.Shutdown();
        PlayerPrefs.Path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Engine.RegisterScene("Test", build);
        Engine.LoadScene("Test");
        Engine.Frame(0.02f);
    }

    /// <summary>
    /// Starts the host's Menu as the start command does.
    /// </summary>
    public static void Start()
    {
        if (!registered)
        {
            Scenes.Register();
            registered = true;
        }
        Bolt.BoltNetwork.Shutdown();
        PlayerPrefs.Path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Engine.LoadScene("Menu");
        Engine.Frame(0.02f);
    }

    /// <summary>
    /// Types the host's input lines; `wait` runs the game that long.
    /// </summary>
    public static void Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            Run(Math.Max(Commands.Apply(line), 0.02f));
        }
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.02f)
        {
            Engine.Frame(0.02f);
        }
    }

    /// <summary>
    /// Hosts a round from the Menu, with the given players per boat.
    /// </summary>
    public static void Host(int perBoat = 2)
    {
        Start();
        Type("key Space", "key Space up", "click Host Game", "click " + perBoat + "PlayerPerBoat", "wait 0.5");
    }
}
