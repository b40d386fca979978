using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// Switching between the local player's city and a visited one.
    /// </summary>
    public static class Players
    {
        /// <summary>
        /// Leaves a visited city: the local player's city is shown again and the visited player is
        /// removed.
        /// </summary>
        public static void ReturnHome()
        {
            var home = Player.Current;
            var visited = Player.Active;
            if (home == null || visited == home)
                return;

            home.Activate();
            if (visited != null)
                Object.Destroy(visited.gameObject);
        }
    }
}
