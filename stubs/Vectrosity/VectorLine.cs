// Stand-in for Vectrosity's VectorLine (screen-space line drawing): lines are kept, not drawn;
// the live ones stay readable by the host.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        public static readonly List<VectorLine> liveLines = new List<VectorLine>();

        public bool active = true;
        public Color color;
        public List<Vector2> points2;

        public static VectorLine SetLine(Color color, params Vector2[] points)
        {
            var line = new VectorLine { color = color, points2 = new List<Vector2>(points) };
            liveLines.Add(line);
            return line;
        }

        public static void Destroy(ref VectorLine line)
        {
            liveLines.Remove(line);
            line = null;
        }
    }
}
