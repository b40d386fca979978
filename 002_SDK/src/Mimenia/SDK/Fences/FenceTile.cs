using Pathfinding;

namespace Mimenia.SDK.Fences
{
    /// <summary>
    /// One place of a house's fence: its node (position) on the map grid, the house it fences and
    /// its number along the fence (the door is one of them).
    /// </summary>
    public class FenceTile
    {
        public GraphNode Node;
        public MapObject House;
        public int Index;
    }
}
