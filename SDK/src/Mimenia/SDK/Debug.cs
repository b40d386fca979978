/*
 * Each method passes its arguments unchanged to UnityEngine.Debug, so log levels, formatting and
 * where messages appear are all the engine's.
 */
namespace Mimenia.SDK
{
    /// <summary>
    /// The game's log (what `Debug` means inside the Mimenia.SDK namespaces): forwards to the
    /// engine's log.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            UnityEngine.Debug.Log(message);
        }

        /// <summary>
        /// The context object is passed on so the engine's console can highlight it when the
        /// message is selected.
        /// </summary>
        public static void Log(object message, UnityEngine.Object context)
        {
            UnityEngine.Debug.Log(message, context);
        }

        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        public static void LogWarning(object message, UnityEngine.Object context)
        {
            UnityEngine.Debug.LogWarning(message, context);
        }

        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError(message);
        }

        public static void LogError(object message, UnityEngine.Object context)
        {
            UnityEngine.Debug.LogError(message, context);
        }
    }
}
