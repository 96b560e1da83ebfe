using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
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
    static string prefs;

    public static void Load(Action build)
    {
        Engine.RegisterScene("Test", build);
        Open("Test");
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
        Open("Menu");
    }

    // Loads the scene with the network down and fresh PlayerPrefs; the last test's file is deleted.
    static void Open(string scene)
    {
        Bolt.BoltNetwork.Shutdown();
        if (prefs != null)
        {
            File.Delete(prefs);
        }
        prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        PlayerPrefs.Path = prefs;
        Engine.LoadScene(scene);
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
    /// Runs frames until the condition holds, for at most the seconds given; returns the condition.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.02f)
        {
            Run(0.02f);
        }
        return condition();
    }

    public static void SkipSplash()
    {
        Type("key Space", "key Space up");
    }

    /// <summary>
    /// Hosts a round from the Menu, with the given players per boat.
    /// </summary>
    public static void Host(int perBoat = 2)
    {
        Start();
        SkipSplash();
        Type("click Host Game", "click " + perBoat + "PlayerPerBoat", "wait 0.5");
    }

    /// <summary>
    /// The host's Select + Start.
    /// </summary>
    public static void EndWarmUp()
    {
        Type("press Select", "press Start", "release Start", "release Select");
    }

    /// <summary>
    /// The chat feed's lines, oldest first.
    /// </summary>
    public static List<string> Feed()
    {
        return GameObject.Find("MessageList").transform.Cast<Transform>().Select(line => line.GetComponent<TMP_Text>().text).ToList();
    }
}
