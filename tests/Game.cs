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
    // The save key of the first-run tutorial (Resources/Tutorials/FirstRun), which the start begins for a new player.
    public const string FirstRun = "FirstRun";

    private static RuntimePlatform? platform;

    /// <summary>
    /// A player new to the starting city who has already finished the first-run tutorial (its progress saved
    /// as the game saves it), on the given platform (the machine's by default): the boot and one frame.
    /// </summary>
    public static Player Start(RuntimePlatform? _platform = null)
    {
        return Start(new JsonObject { { "r", 1 } }, _platform);
    }

    /// <summary>A brand-new player (no save): the start begins the first-run tutorial.</summary>
    public static Player StartNew()
    {
        return Start(null, null);
    }

    /// <summary>The starting city saved with this progress of the first-run tutorial; null: no save at all.</summary>
    public static Player Start(JsonObject _tutorial, RuntimePlatform? _platform)
    {
        EngineHost.Shutdown();
        EngineHost.Exceptions.Clear();
        platform = _platform;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        if (_tutorial != null)
        {
            var save = JSONHelper.Parse(Resources.Load<TextAsset>("City").text);
            save["tut"] = new JsonObject { { FirstRun, _tutorial } };
            PlayerPrefs.SetString(Player.SaveKey, JSONHelper.ToJson(save));
        }
        return Restart();
    }

    /// <summary>The button named _name (after its field) under _root, active or not, to tap with EngineHost.Click.</summary>
    public static GameObject Button(Component _root, string _name)
    {
        return _root.GetComponentsInChildren<Button>(true).First(b => b.name == _name).gameObject;
    }

    /// <summary>Quits (the game saves) and starts again on the same data folder and platform, chance seeded alike each time.</summary>
    public static Player Restart()
    {
        EngineHost.Shutdown();
        UnityEngine.Random.InitState(1);
        if (platform.HasValue)
            Application.platform = platform.Value;
        EngineHost.Boot();
        EngineHost.Frame();
        return Player.Current;
    }

    /// <summary>
    /// Taps a clicker (a tree, a cow...) that _which picks, once a tap finds one,
    /// waiting while new ones grow in.
    /// </summary>
    public static ClickerObject TapClicker(Func<ClickerObject, bool> _which)
    {
        ClickerObject clicker = null;
        for (int s = 0; clicker == null && s < 60; s++)
        {
            EngineHost.Advance(1);
            clicker = ClickerObject.Existing.FirstOrDefault(c => _which(c) && Finds(c.gameObject, EngineHost.ScreenPoint(c.gameObject), true));
        }
        Xunit.Assert.True(EngineHost.Click(clicker.gameObject));
        return clicker;
    }

    public static T Window<T>() where T : WindowBase
    {
        return GUIManager.Instance.GetWindow<T>();
    }

    /// <summary>A tap on a button (named after its field) of a window or screen part; false when it is not shown.</summary>
    public static bool Press(Component _owner, string _button)
    {
        return EngineHost.Click(Button(_owner, _button));
    }

    /// <summary>The text a label (named after its field) shows.</summary>
    public static string Label(Component _owner, string _label)
    {
        return _owner.GetComponentsInChildren<Text>(true).First(t => t.name == _label).text;
    }

    /// <summary>Taps a world object once a tap there finds it, as a player waits for a walker in front to pass.</summary>
    public static bool Tap(GameObject _target)
    {
        Wait(() => Finds(_target, EngineHost.ScreenPoint(_target), true));
        return EngineHost.Click(_target);
    }

    /// <summary>Taps a customer (Santa, a tourist, a citizen) and hands its quest in by dragging the first needed item out of its window.</summary>
    public static void HandIn(EntityNPC _customer)
    {
        var window = Window<UIMobsInterface>();
        Xunit.Assert.True(Tap(_customer.ViewGameObject) && window.IsOpened);
        var tile = window.GetComponentsInChildren<DragItemPrefab>().First();
        Xunit.Assert.True(EngineHost.Drag(tile.gameObject, null, EngineHost.ScreenPoint(tile.gameObject) + new Vector2(0f, 100f)));
    }

    /// <summary>Steps the clock until the condition holds (20 s at most).</summary>
    public static void Wait(Func<bool> _until)
    {
        for (var i = 0; i < 80 && !_until(); i++)
            EngineHost.Advance(0.25f);
    }

    /// <summary>
    /// Whether a tap (past unclickable map objects), else the nearest hit, at the screen point is the object; for a tap,
    /// clear of other things along the ray (the ground aside) by more than a walker's step.
    /// </summary>
    public static bool Finds(GameObject _target, Vector2 _point, bool _tap)
    {
        var hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(_point)).OrderBy(h => h.distance)
            .Where(h => !_tap || !(h.transform.GetComponentInParent<MapObject>() is MapObject m) || m.IsClickable).ToArray();
        return hits.Length > 0 && hits[0].transform.IsChildOf(_target.transform) && (!_tap || hits.All(h => h.transform.IsChildOf(_target.transform)
            || h.transform.GetComponent<Area>() != null || h.distance > hits[0].distance + 0.3f));
    }
}
