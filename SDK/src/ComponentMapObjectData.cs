using System;
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using UnityEngine;

// Map data of an entity. A tap ends in OnObjectSelect: OnSelectFirst handlers (argument: the entity's player is the
// current one) run until one returns true; otherwise the entity's window opens (unless a handler opened a window)
// and OnSelectSecond is raised.
public class ComponentMapObjectData : EntityComponentData
{
    private readonly Dictionary<object, KeyValuePair<bool, int>> clickable = new Dictionary<object, KeyValuePair<bool, int>>();
    private readonly ComponentMapObject settings;

    public bool IsDraggable { get; set; }
    public bool IsDynamic { get; set; }
    public bool FocusOnTap { get; set; }
    public MapObject.Type ObjectType { get; set; }
    public Vector3 MapSize { get; set; }
    public MapObject mapObject { get; private set; }

    public event Func<bool, bool> OnSelectFirst;
    public event Action<bool> OnSelectSecond;

    public ComponentMapObjectData(EntityBase _entity, ComponentMapObject _settings) : base(_entity)
    {
        settings = _settings;
        IsDraggable = _settings.Draggable;
        ObjectType = _settings.ObjectType;
        MapSize = _settings.Size;
    }

    // The owner's value with the highest priority, else the setting.
    public bool IsClickable
    {
        get
        {
            var best = new KeyValuePair<bool, int>(settings.Clickable, int.MinValue);
            foreach (var pair in clickable.Values)
                if (pair.Value >= best.Value) best = pair;
            return best.Key;
        }
    }

    public void IsClickableSet(object _owner, bool _value, int _priority)
    {
        clickable[_owner] = new KeyValuePair<bool, int>(_value, _priority);
    }

    public void IsClickableReset(object _owner)
    {
        clickable.Remove(_owner);
    }

    // In front of the object, where visitors stop.
    public Vector3 PreEntrancePosition()
    {
        return Entity.ViewObjectWorldPosition + new Vector3(0f, 0f, -(MapSize.z * 0.5f + 0.5f));
    }

    public void OnObjectSelect()
    {
        if (!IsClickable) return;
        var isCurrent = Entity.Player.IsCurrent();
        if (FocusOnTap && Entity.ViewObject != null) GameCamera.instance.ShowObject(Entity.ViewObjectTransform);
        // A handler that opened a window (a storage prompt) keeps it: the entity's window does not open over it.
        var opened = false;
        Action<WindowBase> onOpened = _window => opened = true;
        GUIManager.OnWindowOpened += onOpened;
        var handled = OnSelectFirst != null && OnSelectFirst.GetInvocationList().Any(handler => ((Func<bool, bool>)handler)(isCurrent));
        GUIManager.OnWindowOpened -= onOpened;
        if (handled) return;
        var type = string.IsNullOrEmpty(settings.Interface) ? null : Array.Find(typeof(WindowBase).Assembly.GetTypes(), t => t.Name == settings.Interface);
        if (type != null && !opened) GUIManager.Instance.GetWindow(type).Open(Entity);
        OnSelectSecond.Execute(isCurrent);
    }

    public override void OnViewCreate(EntityView _view)
    {
        mapObject = _view.GetComponent<MapObject>() ?? _view.gameObject.AddComponent<MapObject>();
        mapObject.ResetCollider();
    }

    public override void OnViewDestroy()
    {
        mapObject = null;
    }
}
