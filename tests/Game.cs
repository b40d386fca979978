using System;
using System.IO;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Starts the game as the engine does (the start loads the save or the starting city).</summary>
public static class Game
{
    /// <summary>A new player: an empty data folder, then the boot and one frame.</summary>
    public static Player Start()
    {
        EngineHost.Shutdown();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        return Restart();
    }

    /// <summary>Quits (the game saves) and starts again on the same data folder.</summary>
    public static Player Restart()
    {
        EngineHost.Shutdown();
        EngineHost.Boot();
        EngineHost.Frame();
        return Player.Current;
    }

    public static T Window<T>() where T : WindowBase
    {
        return GUIManager.Instance.GetWindow<T>();
    }

    /// <summary>A tap on a button (named after its field) of a window or screen part; false when it is not shown.</summary>
    public static bool Press(Component _owner, string _button)
    {
        return EngineHost.Click(_owner.GetComponentsInChildren<Button>(true).First(b => b.name == _button).gameObject);
    }

    /// <summary>The text a label (named after its field) shows.</summary>
    public static string Label(Component _owner, string _label)
    {
        return _owner.GetComponentsInChildren<Text>(true).First(t => t.name == _label).text;
    }
}
