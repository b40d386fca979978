/*
 * Places the camera at a fixed angle, a zoom distance back from a ground point, and eases pans and
 * zoom changes over MoveTime. It also turns mouse presses into taps or map-object drags.
 * Restrictions live in static per-owner entries, which UpdateRestrictions folds into one set of
 * blocked actions plus the entities and UI that stay allowed. Tap and BeginDrag check that set
 * through IsAllowed, and owners that are tutorial stage controllers are removed when they stop. A
 * UI drag registered through StartDragOverObserving takes over the next tap as its drop.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using UnityEngine;

// The town camera (pan, follow, zoom), world input (Tap, BeginDrag) and the tutorials' input restrictions per owner.
[RequireComponent(typeof(Camera))]
public class GameCamera : MonoBehaviour
{
    [Flags]
    public enum Restrictions
    {
        None = 0,
        NoClick = 1,
        NoDrag = 2,
        NoCreating = 4,
        Any = NoClick | NoDrag | NoCreating,
        Everything = Any
    }

    public enum ZoomLevel { Near, Normal, Far }

    private class Entry
    {
        /// <summary>
        /// Block and Allow each replace their field rather than merging into it; the owner in
        /// effect blocks Blocked minus Allowed.
        /// </summary>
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

    private const float RayHeight = 100f;
    private const float DragThreshold = 10f;

    public static GameCamera instance;
    public static event Action<Transform> OnClick;
    public event Action preClick;
    public event Action<Transform> OnDragStart;

    public float[] ZoomDistances = { 8f, 14f, 22f };
    public Vector3 Angles = new Vector3(45f, 45f, 0f);
    public float MoveTime = 0.5f;

    private static readonly Dictionary<object, Entry> entries = new Dictionary<object, Entry>();
    private static readonly HashSet<EntityBase> allowedTargets = new HashSet<EntityBase>();
    private static readonly List<GameObject> allowedUI = new List<GameObject>();
    private static readonly List<DragObserver> dragObservers = new List<DragObserver>();
    /// <summary>
    /// The union over all owners, rebuilt only by UpdateRestrictions.
    /// </summary>
    private static Restrictions current;

    // The ground point at the centre of the view.
    public Vector3 LookAt { get; private set; }

    private ZoomLevel zoom = ZoomLevel.Normal;
    private float distance;
    private float zoomFrom;
    private Transform follow;
    private bool moving;
    private float moveStart;
    private Vector3 moveFrom;
    private Vector3 moveTo;
    private Action onArrived;
    private bool pressed;
    private bool pressMoved;
    private bool dragging;
    private Vector3 pressPoint;

    private void Awake()
    {
        instance = this;
        distance = ZoomDistance();
        LookAt = transform.position.SetY(0f);
        Apply();
    }

    private void OnDestroy()
    {
        // Only the camera held in instance clears the shared static state, so destroying any other
        // camera leaves the restrictions in place.
        if (instance != this)
            return;
        instance = null;
        // The keys are copied first because Disallow removes from entries while the loop runs.
        foreach (var owner in new List<object>(entries.Keys))
            Disallow(owner);
        dragObservers.Clear();
    }

    private float ZoomDistance()
    {
        // The zoom level indexes ZoomDistances, clamped to its length: Normal is index 1, 14 by
        // default, and Far with only two distances uses the last one.
        return ZoomDistances[Mathf.Clamp((int)zoom, 0, ZoomDistances.Length - 1)];
    }

    public void Show(Vector3 _point)
    {
        follow = null;
        MoveTo(_point, null, false);
    }

    // Pans to the object (a map object's footprint centre); _onDone when there.
    public void ShowObject(Transform _target, Action _onDone = null, bool _instant = false)
    {
        follow = null;
        var mapObject = _target.GetComponent<MapObject>();
        // The pan aims at the centre of a map object's bounding box on the ground plane rather
        // than at its pivot.
        MoveTo(_target.position + (mapObject != null ? GetCenterOffset(mapObject) : Vector3.zero), _onDone, _instant);
    }

    public void Follow(Transform _target)
    {
        follow = _target;
        // Follow keeps the target, and LateUpdate re-reads its position every frame, both during
        // the pan and after it.
        MoveTo(_target.position, null, false);
    }

    public void Zoom(ZoomLevel _level, bool _instant)
    {
        zoom = _level;
        // During a pan, LateUpdate and Arrive pick up the new level, since they read ZoomDistance
        // each frame; otherwise a pan to the current point animates the distance change.
        if (!moving)
            MoveTo(LookAt, null, _instant);
    }

    public Vector3 GetCenterOffset(MapObject _object)
    {
        var offset = _object.BoundingBox.center - _object.transform.position;
        return new Vector3(offset.x, 0f, offset.z);
    }

    private void MoveTo(Vector3 _point, Action _onDone, bool _instant)
    {
        // A replaced pan counts as done for whoever waited on it.
        var pending = onArrived;
        onArrived = _onDone;
        pending.Execute();

        // Starting from the present LookAt and distance lets a pan begun mid-pan continue smoothly
        // instead of jumping.
        moveFrom = LookAt;
        moveTo = _point.SetY(0f);
        zoomFrom = distance;
        moveStart = Time.time;
        moving = !_instant;
        if (_instant)
            Arrive();
    }

    private void Arrive()
    {
        moving = false;
        LookAt = moveTo;
        distance = ZoomDistance();
        Apply();
        // onArrived is cleared before the callback runs, so a callback that starts a new pan keeps
        // its own new callback.
        var done = onArrived;
        onArrived = null;
        done.Execute();
    }

    private void LateUpdate()
    {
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
            // Smoothstep eases in and out: k = 0.25 becomes 0.15625, and 0.5 stays 0.5.
            k = k * k * (3f - 2f * k);
            LookAt = Vector3.Lerp(moveFrom, moveTo, k);
            distance = Mathf.Lerp(zoomFrom, ZoomDistance(), k);
        }
        else if (follow != null)
        {
            LookAt = moveTo;
        }
        Apply();
    }

    private void Apply()
    {
        transform.rotation = Quaternion.Euler(Angles);
        // The camera sits distance units back along its own view direction, so LookAt is where the
        // centre of the view meets the ground.
        transform.position = LookAt - transform.forward * distance;
    }

    // A touch read from the input each frame: let go where it went down, a tap; moved on a draggable map object, a drag
    // of that object to the ground point under the pointer, placed when let go.
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pressed = true;
            pressMoved = false;
            pressPoint = Input.mousePosition;
        }
        if (!pressed)
            return;

        if (Input.GetMouseButton(0))
        {
            // A press becomes a drag attempt only once the pointer has moved more than
            // DragThreshold pixels. The attempt uses the press point, so the object that was under
            // the finger when it went down is the one picked up.
            if (!pressMoved && Vector3.Distance(pressPoint, Input.mousePosition) > DragThreshold)
            {
                pressMoved = true;
                dragging = BeginDrag(GetComponent<Camera>().ScreenPointToRay(pressPoint));
            }
            if (dragging)
                Map.instance.DragTo(GroundPoint(Input.mousePosition));
            // While the button is held nothing else runs; a press that moved without picking
            // anything up ends with neither a tap nor a drop.
            return;
        }

        pressed = false;
        if (dragging)
        {
            dragging = false;
            Map.instance.EndDrag();
        }
        else if (!pressMoved)
        {
            Tap(GetComponent<Camera>().ScreenPointToRay(Input.mousePosition));
        }
    }

    private Vector3 GroundPoint(Vector3 _screenPoint)
    {
        var ray = GetComponent<Camera>().ScreenPointToRay(_screenPoint);
        // Intersects the ray with the plane y = 0: with origin y 10 and direction y -0.5 the
        // factor is -20, giving origin + 20 * direction, at height 0.
        return ray.origin - ray.direction * (ray.origin.y / ray.direction.y);
    }

    // Tap at a world point (ray from above).
    public bool Tap(Vector3 _point)
    {
        return Tap(new Ray(new Vector3(_point.x, _point.y + RayHeight, _point.z), Vector3.down));
    }

    // Tap along a ray: the first hit whose object or nearest parent is clickable (its IClickables, else its clickable
    // MapObject) takes it; a hit that is not lets it go on.
    public bool Tap(Ray _ray)
    {
        var hits = Physics.RaycastAll(_ray);
        // RaycastAll returns hits in no set order, so they are sorted nearest first.
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
        var hit = hits.Length > 0 ? hits[0].transform : null;
        // While UI drag observers are registered, the tap counts only as a drop: no click events
        // or OnTap calls run.
        if (dragObservers.Count > 0)
            return Release(hit);

        preClick.Execute();
        OnClick.Execute(hit);
        if (hit == null)
        {
            if (Map.instance != null)
                Map.instance.DeselectCurrentMapObject(null);
            return false;
        }

        foreach (var each in hits)
        {
            for (var node = each.transform; node != null; node = node.parent)
            {
                var clickables = new List<IClickable>();
                foreach (var behaviour in node.GetComponents<MonoBehaviour>())
                {
                    // Inactive or disabled clickables do not count, so a node that has only those
                    // falls back to its MapObject.
                    if (behaviour is IClickable && behaviour.isActiveAndEnabled)
                        clickables.Add((IClickable)behaviour);
                }
                var mapObject = node.GetComponent<MapObject>();
                if (clickables.Count == 0 && mapObject == null)
                    continue;
                // A map object that is not clickable and has no clickables stops the walk up for
                // this hit, and the next hit is tried.
                if (clickables.Count == 0 && !mapObject.IsClickable)
                    break;
                // A restricted click ends the whole tap, even if farther hits would have been
                // allowed.
                if (!IsAllowed(Restrictions.NoClick, node))
                    return false;

                if (clickables.Count == 0)
                    mapObject.OnTap();
                foreach (var clickable in clickables)
                    clickable.OnTap();
                return true;
            }
        }
        return false;
    }

    // Picks up the map object along the ray when it may be dragged.
    private bool BeginDrag(Ray _ray)
    {
        // preClick fires for a drag attempt as well as for a tap.
        preClick.Execute();
        RaycastHit hit;
        // Only the nearest hit is checked, and the MapObject may sit on it or on any parent.
        var mapObject = Physics.Raycast(_ray, out hit) ? hit.transform.GetComponentInParent<MapObject>() : null;
        if (mapObject == null || !IsAllowed(Restrictions.NoDrag, mapObject.transform) || !Map.instance.BeginDrag(mapObject))
            return false;

        OnDragStart.Execute(mapObject.transform);
        return true;
    }

    // Watches the running UI drag: _onDropped runs if it is let go over _target.
    public static void StartDragOverObserving(MonoBehaviour _observer, GameObject _target, Action _onDropped)
    {
        dragObservers.Add(new DragObserver { Observer = _observer, Target = _target, OnDropped = _onDropped });
    }

    private static bool Release(Transform _hit)
    {
        var dropped = false;
        // Walking a copy lets callbacks change the list. Afterwards every observer is cleared,
        // matched or not, so each one watches a single release.
        foreach (var observer in dragObservers.ToArray())
        {
            // IsChildOf also holds for the target itself, and observers whose object or target was
            // destroyed are skipped.
            if (_hit != null && observer.Observer != null && observer.Target != null && _hit.IsChildOf(observer.Target.transform))
            {
                dropped = true;
                observer.OnDropped.Execute();
            }
        }
        dragObservers.Clear();
        return dropped;
    }

    // Allowed when the restriction does not hold or _node belongs to an allowed target entity.
    private static bool IsAllowed(Restrictions _restriction, Transform _node)
    {
        if ((current & _restriction) == 0)
            return true;
        var view = _node.GetComponentInParent<EntityView>();
        // Only entities are checked here; allowed UI is tested separately by CheckUINoChild.
        return view != null && view.Entity != null && allowedTargets.Contains(view.Entity);
    }

    public static Restrictions GetRestrictions()
    {
        return current;
    }

    public static void Block(object _owner, Restrictions _restrictions)
    {
        GetEntry(_owner).Blocked = _restrictions;
        UpdateRestrictions();
    }

    // What _owner lets through of its blocks, and the entities/UI that stay usable (lists kept and re-read).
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
        // The array is copied into a new list, so later changes to the array are not seen.
        Allow(_owner, _restrictions, _targets, new List<GameObject>(_uiTargets));
    }

    public static void Disallow(object _owner)
    {
        // An unknown owner is ignored, so Disallow may run both from a stop event and by direct
        // call.
        if (!entries.Remove(_owner))
            return;
        var controller = _owner as ITutorialStageController;
        if (controller != null)
            controller.OnStopEvent -= Disallow;
        UpdateRestrictions();
    }

    public static void UpdateRestrictions()
    {
        current = Restrictions.None;
        allowedTargets.Clear();
        allowedUI.Clear();
        foreach (var entry in entries.Values)
        {
            // Example: one owner blocks NoClick and NoDrag but allows NoDrag, adding NoClick;
            // another blocks NoDrag; the result is NoClick | NoDrag. Allowed targets of every
            // owner are pooled, whichever owner did the blocking.
            current |= entry.Blocked & ~entry.Allowed;
            if (entry.Targets != null)
                allowedTargets.UnionWith(entry.Targets);
            if (entry.UITargets != null)
                allowedUI.AddRange(entry.UITargets);
        }
    }

    // True when _go is not (inside) an allowed UI target.
    public static bool CheckUINoChild(GameObject _go)
    {
        // Destroyed UI targets are skipped.
        return allowedUI.Find(ui => ui != null && _go.transform.IsChildOf(ui.transform)) == null;
    }

    private static Entry GetEntry(object _owner)
    {
        Entry entry;
        if (!entries.TryGetValue(_owner, out entry))
        {
            // The stop event is hooked only when the entry is first made, so each owner is
            // unhooked once, in Disallow.
            entries.Add(_owner, entry = new Entry());
            var controller = _owner as ITutorialStageController;
            if (controller != null)
                controller.OnStopEvent += Disallow;
        }
        return entry;
    }
}
