using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for the game's scripts. Registers the scenes, loads "Menu",
/// runs frames in real time and applies the typed input read from standard input between frames.
/// </summary>
public static class Program
{
    public static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Scenes.Register();
        Engine.LoadScene("Menu");

        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        float waitUntil = 0;
        while (!quit)
        {
            double now = clock.Elapsed.TotalSeconds;
            Engine.Frame((float)Math.Min(now - last, 0.1));
            last = now;
            // Typed input applies between frames, a line each; a `wait` holds the next lines back.
            if (Time.time >= waitUntil && lines.TryTake(out string line))
            {
                waitUntil = Time.time + Commands.Apply(line);
            }
            else if (lines.IsCompleted && Time.time >= waitUntil)
            {
                break;
            }
            Thread.Sleep(Math.Max(0, 16 - (int)((clock.Elapsed.TotalSeconds - now) * 1000)));
        }
        Bolt.BoltNetwork.Shutdown();
    }
}
