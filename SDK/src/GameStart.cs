using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Tutorial;
using UnityEngine;

/// <summary>
/// The game's start, in place of the scene that held its managers: databases, services, the world
/// (camera, map, areas, clickers), the player with its stored parts and the GUI, then the save or,
/// for a new player, the starting city, and the first-run tutorial until it is finished.
/// </summary>
public static class GameStart
{
    [RuntimeInitializeOnLoadMethod]
    private static void Start()
    {
        new GameObject("DataManager").AddComponent<DataManager>();
        var services = Object.Instantiate(Resources.Load<GameObject>("Services"));
        // The web build sells through the Facebook canvas, the others through their device's store.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
            services.AddComponent<IAPFBWrapper>();
        else
            services.AddComponent<IAPUnityWrapper>();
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
            // The first-run tutorial, for a new player, or from its stage when left unfinished.
            var tutorial = Resources.Load<Tutorial>("Tutorials/FirstRun");
            if (!Tutorials.IsFinished(tutorial))
                tutorial.Begin();
        }, 0f);
    }
}
