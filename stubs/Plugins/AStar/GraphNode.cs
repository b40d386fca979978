// Stand-in for the A* Pathfinding Project's graph node: its position is an Int3 (millimetre
// integers) converted to a Vector3 explicitly.
using UnityEngine;

namespace Pathfinding
{
    public struct Int3
    {
        public const float FloatPrecision = 1000f;
        public const float PrecisionFactor = 0.001f;

        public int x;
        public int y;
        public int z;

        public Int3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static explicit operator Int3(Vector3 ob)
        {
            return new Int3((int)System.Math.Round(ob.x * FloatPrecision), (int)System.Math.Round(ob.y * FloatPrecision), (int)System.Math.Round(ob.z * FloatPrecision));
        }

        public static explicit operator Vector3(Int3 ob)
        {
            return new Vector3(ob.x * PrecisionFactor, ob.y * PrecisionFactor, ob.z * PrecisionFactor);
        }
    }

    public class GraphNode
    {
        public Int3 position;
    }
}
