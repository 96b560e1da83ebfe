using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the engine stand-in for a test: a scene of its own, frames of 0.02 s, fresh PlayerPrefs.
/// </summary>
static class World
{
    public static void Load(Action build)
    {
        PlayerPrefs.Path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Engine.RegisterScene("Test", build);
        Engine.LoadScene("Test");
        Engine.Frame(0.02f);
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.02f)
        {
            Engine.Frame(0.02f);
        }
    }
}
