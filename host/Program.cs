using System;
using System.Collections.Concurrent;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Threading;
using UnityEngine;

// The host plays Unity's player: it points the game at the repository's data and a save folder,
// creates the start object as the first scene would, runs frames in real time and hands every
// line typed on standard input to the game's debug console. It ends when the input ends or the
// game quits.
static class Program
{
    const float FrameTime = 1f / 30f;

    static void Main()
    {
        string root = FindRoot();
        Application.dataPath = root;
        Application.streamingAssetsPath = Path.Combine(root, "StreamingAssets");
        Application.persistentDataPath = Path.Combine(root, "save");
        Directory.CreateDirectory(Application.persistentDataPath);

        new GameObject("Start").AddComponent<Cyrivan.Start>();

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

        // Typed lines reach the console during a frame's Update, as the in-game console's input does
        // (so what a command adds starts on the next frame, and what it destroys is gone by then).
        new GameObject("Console").AddComponent<ConsoleInput>().lines = lines;

        Stopwatch clock = Stopwatch.StartNew();
        long frame = 0;
        do
        {
            EngineLoop.Tick(FrameTime);
            frame++;
            int wait = (int)(frame * FrameTime * 1000 - clock.ElapsedMilliseconds);
            if (wait > 0)
            {
                Thread.Sleep(wait);
            }
        }
        while (!lines.IsCompleted && !EngineLoop.QuitRequested);
    }

    // The repository root: the first folder up from here that holds Game.csproj.
    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.csproj")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }
}
