using Mimenia.SDK;
using Mimenia.SDK.GUI;
using UnityEngine;

/// <summary>
/// The game's start, in place of the scene that held its managers: databases, services, the world
/// (camera, map, areas, clickers), the player with its stored parts and the GUI, then the save or,
/// for a new player, the starting city.
/// </summary>
public static class GameStart
{
    [RuntimeInitializeOnLoadMethod]
    private static void Start()
    {
        new GameObject("DataManager").AddComponent<DataManager>();
        Object.Instantiate(Resources.Load<GameObject>("Services"));
        Object.Instantiate(Resources.Load<GameObject>("World"));
        var player = Object.Instantiate(Resources.Load<GameObject>("Player")).GetComponent<Player>();
        GUIManager.Create();
        // The save loads in the first frame, once the objects have started, as the scene's loader would.
        GUIManager.Instance.CallTimeout(() =>
        {
            if (!player.LoadSaved())
            {
                player.Load(Resources.Load<TextAsset>("City").text);
            }
        }, 0f);
    }
}
