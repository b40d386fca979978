using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using UnityEngine;

/// <summary>
/// The town camera: looks at a ground point (LookAt) from a fixed angle at a zoom distance, pans
/// to points and objects or follows one. It turns world input into game actions: Tap (a tap at a
/// world point), Drag (moving a building), Drop (a UI drag let go over the world). Tutorials
/// restrict input with Block/Allow; an owner's entries go when it disallows or its run stops.
/// </summary>
public class GameCamera : MonoBehaviour
{
    [Flags]
    public enum Restrictions
    {
        None = 0,
        /// <summary>No taps on the world, but on allowed target entities.</summary>
        NoClick = 1,
        /// <summary>No moving of buildings, but of allowed target entities.</summary>
        NoDrag = 2,
        /// <summary>No buying or placing of buildings (shop tiles outside allowed UI targets).</summary>
        NoCreating = 4,
        /// <summary>No UI input outside allowed UI targets.</summary>
        NoUI = 8,
        Any = NoClick | NoDrag | NoCreating | NoUI,
        Everything = Any
    }

    public enum ZoomLevel
    {
        Near,
        Normal,
        Far
    }

    private class Entry
    {
        public Restrictions Blocked;
        public Restrictions Allowed;
        public List<EntityBase> Targets;
        public List<GameObject> UITargets;
    }

    private class DragObserver
    {
        public MonoBehaviour Observer;
        public GameObject Target;
        public Action OnDropped;
    }

    public static GameCamera instance;

    /// <summary>Raised on every world tap with the tapped object (null for none).</summary>
    public static event Action<Transform> OnClick;

    /// <summary>Raised before a world tap or drag is handled.</summary>
    public event Action preClick;

    /// <summary>Raised when the player picks up a map object to move it.</summary>
    public event Action<Transform> OnDragStart;

    /// <summary>Camera distance from LookAt for each ZoomLevel.</summary>
    public float[] ZoomDistances = { 8f, 14f, 22f };
    public Vector3 Angles = new Vector3(45f, 45f, 0f);
    /// <summary>Seconds a pan or zoom takes.</summary>
    public float MoveTime = 0.5f;
    /// <summary>Height above the tapped point that the tap ray starts from.</summary>
    public float RayHeight = 100f;

    private static readonly Dictionary<object, Entry> entries = new Dictionary<object, Entry>();
    private static readonly HashSet<EntityBase> allowedTargets = new HashSet<EntityBase>();
    private static readonly List<GameObject> allowedUI = new List<GameObject>();
    private static Restrictions current;
    private static readonly List<DragObserver> dragObservers = new List<DragObserver>();

    public Vector3 LookAt { get; private set; }
    public ZoomLevel CurrentZoom { get; private set; }

    private float distance;
    private Transform follow;
    private bool moving;
    private float moveStart;
    private Vector3 moveFrom;
    private Vector3 moveTo;
    private float zoomFrom;
    private Action onArrived;

    private void Awake()
    {
        instance = this;
        CurrentZoom = ZoomLevel.Normal;
        distance = ZoomDistance(CurrentZoom);
        LookAt = transform.position.SetY(0f);
        zoomFrom = distance;
        Apply();
    }

    private void OnDestroy()
    {
        if (instance != this)
            return;
        instance = null;
        // Input state belongs to this camera's session.
        foreach (var owner in new List<object>(entries.Keys))
            Disallow(owner);
        dragObservers.Clear();
    }

    private float ZoomDistance(ZoomLevel _level)
    {
        return ZoomDistances[Mathf.Clamp((int)_level, 0, ZoomDistances.Length - 1)];
    }

    #region Camera moves

    public void Show(Vector3 _point)
    {
        follow = null;
        MoveTo(_point, null, false);
    }

    /// <summary>Pans to the object (its footprint's centre for a map object); _onDone when there.</summary>
    public void ShowObject(Transform _target, Action _onDone = null, bool _instant = false)
    {
        follow = null;
        if (_target == null)
        {
            _onDone.Execute();
            return;
        }
        var mapObject = _target.GetComponent<MapObject>();
        MoveTo(_target.position + (mapObject != null ? GetCenterOffset(mapObject) : Vector3.zero), _onDone, _instant);
    }

    /// <summary>Pans to the object and keeps it in view as it moves.</summary>
    public void Follow(Transform _target)
    {
        follow = _target;
        if (_target != null)
            MoveTo(_target.position, null, false);
    }

    public void Zoom(ZoomLevel _level, bool _instant)
    {
        CurrentZoom = _level;
        zoomFrom = distance;
        if (_instant)
        {
            distance = ZoomDistance(_level);
            Apply();
        }
        else if (!moving)
        {
            MoveTo(LookAt, null, false);
        }
    }

    /// <summary>From the object's pivot to the centre of its footprint, on the ground.</summary>
    public Vector3 GetCenterOffset(MapObject _object)
    {
        var offset = _object.BoundingBox.center - _object.transform.position;
        return new Vector3(offset.x, 0f, offset.z);
    }

    private void MoveTo(Vector3 _point, Action _onDone, bool _instant)
    {
        var pending = onArrived;
        onArrived = _onDone;
        // A pan that is replaced still counts as done for whoever waited on it.
        pending.Execute();

        moveFrom = LookAt;
        moveTo = _point.SetY(0f);
        zoomFrom = distance;
        moveStart = Time.time;
        moving = !_instant && MoveTime > 0f;
        if (!moving)
            Arrive();
    }

    private void Arrive()
    {
        moving = false;
        LookAt = moveTo;
        distance = ZoomDistance(CurrentZoom);
        Apply();
        var done = onArrived;
        onArrived = null;
        done.Execute();
    }

    private void LateUpdate()
    {
        if (follow == null && !ReferenceEquals(follow, null))
            follow = null;
        if (follow != null)
            moveTo = follow.position.SetY(0f);

        if (moving)
        {
            var k = Mathf.Clamp01((Time.time - moveStart) / MoveTime);
            if (k >= 1f)
            {
                Arrive();
                return;
            }
            var smooth = k * k * (3f - 2f * k);
            LookAt = Vector3.Lerp(moveFrom, moveTo, smooth);
            distance = Mathf.Lerp(zoomFrom, ZoomDistance(CurrentZoom), smooth);
            Apply();
        }
        else if (follow != null)
        {
            LookAt = moveTo;
            Apply();
        }
    }

    private void Apply()
    {
        var rotation = Quaternion.Euler(Angles);
        transform.rotation = rotation;
        transform.position = LookAt - rotation * Vector3.forward * distance;
    }

    #endregion

    #region World input

    /// <summary>
    /// A tap at a world point: the ray from above hits the top collider there; the tap goes to
    /// the IClickable components of the hit object or its nearest parent that has some, or selects
    /// the map object found first. Taps on non-target objects are refused while NoClick holds.
    /// While a UI drag is observed the tap is its release (see Drop). Returns whether an object
    /// took the tap.
    /// </summary>
    public bool Tap(Vector3 _point)
    {
        if (dragObservers.Count > 0)
            return Drop(_point);

        preClick.Execute();
        var hit = RaycastAt(_point);
        OnClick.Execute(hit);

        if (hit == null)
        {
            if (Map.instance != null)
                Map.instance.DeselectCurrentMapObject(null);
            return false;
        }

        var clickables = new List<IClickable>();
        for (var node = hit; node != null; node = node.parent)
        {
            foreach (var behaviour in node.GetComponents<MonoBehaviour>())
            {
                var clickable = behaviour as IClickable;
                if (clickable != null && behaviour.isActiveAndEnabled)
                    clickables.Add(clickable);
            }
            var mapObject = clickables.Count == 0 ? node.GetComponent<MapObject>() : null;
            if (clickables.Count == 0 && mapObject == null)
                continue;

            if (!IsAllowed(Restrictions.NoClick, node))
                return false;

            if (clickables.Count > 0)
            {
                foreach (var clickable in clickables)
                    clickable.OnTap();
            }
            else
            {
                mapObject.OnTap();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// The player drags the map object at _from to _to and lets it go (Map places it or puts it
    /// back). Returns whether it moved.
    /// </summary>
    public bool Drag(Vector3 _from, Vector3 _to)
    {
        preClick.Execute();
        var hit = RaycastAt(_from);
        var mapObject = hit != null ? hit.GetComponentInParent<MapObject>() : null;
        if (mapObject == null || Map.instance == null || !IsAllowed(Restrictions.NoDrag, mapObject.transform))
            return false;

        if (!Map.instance.BeginDrag(mapObject))
            return false;

        OnDragStart.Execute(mapObject.transform);
        Map.instance.DragTo(_to);
        return Map.instance.EndDrag();
    }

    /// <summary>
    /// A UI drag let go over the world at _point: every observer whose target the ray hits gets
    /// its callback; all observations end. Returns whether one was hit.
    /// </summary>
    public bool Drop(Vector3 _point)
    {
        var hit = RaycastAt(_point);
        var observers = dragObservers.ToArray();
        dragObservers.Clear();

        var dropped = false;
        foreach (var observer in observers)
        {
            if (observer.Observer == null || !observer.Observer.isActiveAndEnabled || observer.Target == null)
                continue;
            if (hit != null && hit.IsChildOf(observer.Target.transform))
            {
                dropped = true;
                observer.OnDropped.Execute();
            }
        }
        return dropped;
    }

    /// <summary>Watches the running UI drag: _onDropped runs if it is let go over _target.</summary>
    public static void StartDragOverObserving(MonoBehaviour _observer, GameObject _target, Action _onDropped)
    {
        dragObservers.Add(new DragObserver { Observer = _observer, Target = _target, OnDropped = _onDropped });
    }

    private Transform RaycastAt(Vector3 _point)
    {
        RaycastHit hit;
        var ray = new Ray(new Vector3(_point.x, _point.y + RayHeight, _point.z), Vector3.down);
        return Physics.Raycast(ray, out hit, RayHeight * 2f) ? hit.collider.transform : null;
    }

    /// <summary>An action under restriction r is allowed on _node when r does not hold or _node
    /// belongs to an allowed target entity.</summary>
    private static bool IsAllowed(Restrictions _restriction, Transform _node)
    {
        if ((current & _restriction) == 0)
            return true;
        var view = _node.GetComponentInParent<EntityView>();
        return view != null && view.Entity != null && allowedTargets.Contains(view.Entity);
    }

    #endregion

    #region Restrictions

    public static Restrictions GetRestrictions()
    {
        return current;
    }

    /// <summary>Sets what _owner blocks (replacing its earlier blocks).</summary>
    public static void Block(object _owner, Restrictions _restrictions)
    {
        GetEntry(_owner).Blocked = _restrictions;
        UpdateRestrictions();
    }

    /// <summary>
    /// Sets what _owner lets through of its blocks, and the entities and UI objects that stay
    /// usable while blocked. The lists are kept: UpdateRestrictions reads them again.
    /// </summary>
    public static void Allow(object _owner, Restrictions _restrictions, List<EntityBase> _targets, List<GameObject> _uiTargets)
    {
        var entry = GetEntry(_owner);
        entry.Allowed = _restrictions;
        entry.Targets = _targets;
        entry.UITargets = _uiTargets;
        UpdateRestrictions();
    }

    public static void Allow(object _owner, Restrictions _restrictions, List<EntityBase> _targets, params GameObject[] _uiTargets)
    {
        Allow(_owner, _restrictions, _targets, new List<GameObject>(_uiTargets));
    }

    /// <summary>Drops everything _owner blocked and allowed.</summary>
    public static void Disallow(object _owner)
    {
        if (_owner == null || !entries.Remove(_owner))
            return;

        var controller = _owner as ITutorialStageController;
        if (controller != null)
            controller.OnStopEvent -= OnOwnerStop;
        UpdateRestrictions();
    }

    /// <summary>Recomputes the restrictions from every owner's entries and target lists.</summary>
    public static void UpdateRestrictions()
    {
        current = Restrictions.None;
        allowedTargets.Clear();
        allowedUI.Clear();
        foreach (var entry in entries.Values)
        {
            current |= entry.Blocked & ~entry.Allowed;
            if (entry.Targets != null)
            {
                foreach (var target in entry.Targets)
                {
                    if (target != null)
                        allowedTargets.Add(target);
                }
            }
            if (entry.UITargets != null)
            {
                foreach (var ui in entry.UITargets)
                {
                    if (ui != null)
                        allowedUI.Add(ui);
                }
            }
        }
    }

    /// <summary>True when go is not (inside) any allowed UI target.</summary>
    public static bool CheckUINoChild(GameObject _go)
    {
        foreach (var ui in allowedUI)
        {
            if (ui != null && _go.transform.IsChildOf(ui.transform))
                return false;
        }
        return true;
    }

    private static Entry GetEntry(object _owner)
    {
        Entry entry;
        if (!entries.TryGetValue(_owner, out entry))
        {
            entry = new Entry();
            entries.Add(_owner, entry);
            var controller = _owner as ITutorialStageController;
            if (controller != null)
                controller.OnStopEvent += OnOwnerStop;
        }
        return entry;
    }

    private static void OnOwnerStop(ITutorialStageController _controller)
    {
        Disallow(_controller);
    }

    #endregion
}
