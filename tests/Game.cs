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

    /// <summary>Taps a world object once a tap there finds it, as a player waits for a walker in front to pass.</summary>
    public static bool Tap(GameObject _target)
    {
        Wait(() => Finds(_target, EngineHost.ScreenPoint(_target), true));
        return EngineHost.Click(_target);
    }

    /// <summary>Steps the clock until the condition holds (20 s at most).</summary>
    public static void Wait(Func<bool> _until)
    {
        for (var i = 0; i < 80 && !_until(); i++)
            EngineHost.Advance(0.25f);
    }

    /// <summary>Whether a tap (past unclickable map objects), else the nearest hit, at the screen point is the object.</summary>
    public static bool Finds(GameObject _target, Vector2 _point, bool _tap)
    {
        var first = Physics.RaycastAll(Camera.main.ScreenPointToRay(_point)).OrderBy(h => h.distance).Select(h => h.transform)
            .FirstOrDefault(t => !_tap || !(t.GetComponentInParent<MapObject>() is MapObject m) || m.IsClickable);
        return first != null && first.IsChildOf(_target.transform);
    }
}
