using Pathfinding;

namespace Mimenia.SDK.Fences
{
    // One place of a house's fence: its grid node, the house, its number round the fence.
    public class FenceTile
    {
        public GraphNode Node;
        public MapObject House;
        public int Index;
    }
}
