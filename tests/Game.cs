using System;
using System.IO;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using UnityEngine;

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

    /// <summary>A tap on a window's button (named after its field), when the window is open.</summary>
    public static bool Press(WindowBase _window, string _button)
    {
        return _window.IsOpened && EngineHost.Click(_window.GetComponentsInChildren<UnityEngine.UI.Button>(true).First(b => b.name == _button).gameObject);
    }
}
