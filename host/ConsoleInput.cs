using System.Collections.Concurrent;
using UnityEngine;

// The debug console's input: each frame it hands the lines typed since the last one to the game's
// debug console (Commonder.Cmd, which CCC_Cmd registers its commands with).
class ConsoleInput : MonoBehaviour
{
    public BlockingCollection<string> lines;

    void Update()
    {
        string line;
        while (lines.TryTake(out line))
        {
            Commonder.Cmd.Self.Execute(line);
        }
    }
}
