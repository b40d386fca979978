using UnityEngine;

namespace Mimenia.SDK
{
    public static class Players
    {
        // Leaves a visited city: the local player's city is shown again and the visited player removed.
        public static void ReturnHome()
        {
            var visited = Player.Active;
            if (visited == Player.Current)
                return;

            Player.Current.Activate();
            Object.Destroy(visited.gameObject);
        }
    }
}
