// Stand-in for the Unity engine: UnityEngine.SceneManagement is only imported by the game; one internal type makes the namespace exist.
namespace UnityEngine.SceneManagement
{
    internal static class NamespaceMarker { }
}
