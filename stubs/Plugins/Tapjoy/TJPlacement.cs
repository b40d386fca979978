// Stand-in for the Tapjoy Unity SDK's TJPlacement: a placement has no content ready unless a test
// has made content available for it (TJPlacement.SetContentAvailable) and it has been requested.
using System.Collections.Generic;

namespace TapjoyUnity
{
    public class TJPlacement
    {
        private static readonly HashSet<string> available = new HashSet<string>();

        /// <summary>Names of the placements whose content was shown, in order.</summary>
        public static readonly List<string> Shown = new List<string>();

        public string Name { get; private set; }

        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void OnGameStart()
        {
            available.Clear();
            Shown.Clear();
        }

        private bool requested;

        private TJPlacement(string placementName)
        {
            Name = placementName;
        }

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement(placementName);
        }

        /// <summary>Test-only: whether the ad server has content for the named placement.</summary>
        public static void SetContentAvailable(string placementName, bool isAvailable)
        {
            if (isAvailable)
            {
                available.Add(placementName);
            }
            else
            {
                available.Remove(placementName);
            }
        }

        public void RequestContent()
        {
            requested = Tapjoy.IsConnected;
        }

        public bool IsContentReady()
        {
            return requested && available.Contains(Name);
        }

        /// <summary>Shows the content once; a new request is needed for the next show.</summary>
        public void ShowContent()
        {
            if (IsContentReady())
            {
                Shown.Add(Name);
                requested = false;
            }
        }
    }
}
