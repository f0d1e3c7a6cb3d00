using UnityEngine;

namespace CccGl
{
    /// <summary>
    /// The game's line drawing: a line from an object to a target, in one colour (the laser rays of
    /// the level gears).
    /// </summary>
    public static class Ultility
    {
        public static Line CreateLine(GameObject root, Color color)
        {
            Line line = root.AddComponent<Line>();
            line.color = color;
            return line;
        }
    }
}
