using System.Collections.Concurrent;
using UnityEngine;

// The debug console's input: each frame it hands the next line typed to the game's debug console
// (Commonder.Cmd, which CCC_Cmd registers its commands with), one line a frame as a player enters
// them, so what a line starts has had its frame before the next line runs.
class ConsoleInput : MonoBehaviour
{
    public BlockingCollection<string> lines;

    void Update()
    {
        string line;
        if (lines.TryTake(out line))
        {
            Commonder.Cmd.Self.Execute(line);
        }
    }
}
