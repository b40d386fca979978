using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using UnityEngine;

/// <summary>
/// Runtime map-object data of an entity. A tap on the entity's view ends in OnObjectSelect: the
/// OnSelectFirst handlers run (argument: the entity's player is the current one) until one
/// returns true; otherwise the entity's window opens and OnSelectSecond is raised.
/// </summary>
public class ComponentMapObjectData : EntityComponentData
{
    private static readonly Dictionary<string, Type> windowTypes = new Dictionary<string, Type>();
    private readonly Dictionary<object, KeyValuePair<bool, int>> clickable = new Dictionary<object, KeyValuePair<bool, int>>();

    public ComponentMapObject Settings { get; private set; }
    public bool IsDraggable { get; set; }
    public bool IsDynamic { get; set; }
    public bool FocusOnTap { get; set; }
    public MapObject.Type ObjectType { get; set; }
    public Vector3 MapSize { get; set; }
    /// <summary>The MapObject on the view root while the view exists.</summary>
    public MapObject mapObject { get; private set; }

    public event Func<bool, bool> OnSelectFirst;
    public event Action<bool> OnSelectSecond;

    public ComponentMapObjectData(EntityBase _entity, ComponentMapObject _settings) : base(_entity)
    {
        Settings = _settings;
        IsDraggable = _settings.Draggable;
        IsDynamic = _settings.Dynamic;
        FocusOnTap = _settings.FocusOnTap;
        ObjectType = _settings.ObjectType;
        MapSize = _settings.Size;
    }

    /// <summary>The override with the highest priority wins; none gives the setting.</summary>
    public bool IsClickable
    {
        get
        {
            var best = int.MinValue;
            var value = Settings.Clickable;
            foreach (var pair in clickable.Values)
            {
                if (pair.Value < best) continue;
                best = pair.Value;
                value = pair.Key;
            }
            return value;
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

    /// <summary>The point in front of the object, where visitors stop.</summary>
    public Vector3 PreEntrancePosition()
    {
        return Entity.ViewObjectWorldPosition + new Vector3(0f, 0f, -(MapSize.z * 0.5f + 0.5f));
    }

    public void OnObjectSelect()
    {
        if (!IsClickable) return;
        var isCurrent = Entity.Player != null && Entity.Player.IsCurrent();
        if (FocusOnTap && Entity.ViewObjectTransform != null && GameCamera.instance != null)
            GameCamera.instance.ShowObject(Entity.ViewObjectTransform);
        if (OnSelectFirst != null)
        {
            foreach (Func<bool, bool> handler in OnSelectFirst.GetInvocationList())
            {
                if (handler(isCurrent)) return;
            }
        }
        OpenInterface();
        OnSelectSecond.Execute(isCurrent);
    }

    private void OpenInterface()
    {
        var name = Settings.Interface;
        if (string.IsNullOrEmpty(name)) return;
        Type type;
        if (!windowTypes.TryGetValue(name, out type))
        {
            type = typeof(ComponentMapObjectData).Assembly.GetType(name);
            if (type == null)
            {
                foreach (var t in typeof(ComponentMapObjectData).Assembly.GetTypes())
                {
                    if (t.Name == name && typeof(WindowBase).IsAssignableFrom(t)) type = t;
                }
            }
            windowTypes[name] = type;
        }
        if (type == null)
        {
            Debug.LogWarning("Window " + name + " not found for " + Entity.name);
            return;
        }
        var window = GUIManager.Instance.GetWindow(type);
        if (window != null) window.Open(Entity);
    }

    public override void OnViewCreate(EntityView _view)
    {
        mapObject = _view.GetComponent<MapObject>();
        if (mapObject == null) mapObject = _view.gameObject.AddComponent<MapObject>();
        mapObject.ResetCollider();
    }

    public override void OnViewDestroy()
    {
        mapObject = null;
    }
}
