using System.Collections.Generic;
using Mimenia.SDK.Tutorial;
using UnityEngine;

/// <summary>
/// Pointer hints over world objects or UI: an arrow that sits beside its target, or a hand that
/// moves from point to point in turn (each point eased in). Hints belong to an owner and stay
/// until Hide(owner), or until the owner's tutorial run stops.
/// </summary>
public static class FloatingGUI
{
    /// <summary>A shown hint: follows its points every frame.</summary>
    public class Pointer : MonoBehaviour
    {
        public class Point
        {
            public Transform Target;
            public Vector3 Offset;
            public EaseFunction Ease;
        }

        public readonly List<Point> Points = new List<Point>();
        /// <summary>Seconds the hand takes from one point to the next.</summary>
        public float StepTime = 1f;

        private float stepStart;
        private int step;

        private void OnEnable()
        {
            stepStart = Time.time;
        }

        private void LateUpdate()
        {
            Points.RemoveAll(p => p.Target == null);
            if (Points.Count == 0)
                return;

            if (Points.Count == 1)
            {
                transform.position = Position(Points[0]);
                return;
            }

            var k = (Time.time - stepStart) / StepTime;
            while (k >= 1f)
            {
                k -= 1f;
                stepStart += StepTime;
                step = (step + 1) % Points.Count;
            }
            var from = Points[step];
            var to = Points[(step + 1) % Points.Count];
            var ease = to.Ease ?? Easing.linear;
            var a = Position(from);
            var b = Position(to);
            transform.position = new Vector3(ease(a.x, b.x, k), ease(a.y, b.y, k), ease(a.z, b.z, k));
        }

        private static Vector3 Position(Point _point)
        {
            return _point.Target.position + _point.Offset;
        }
    }

    private static readonly Dictionary<object, List<Pointer>> pointers = new Dictionary<object, List<Pointer>>();
    private static readonly Dictionary<object, Pointer> hands = new Dictionary<object, Pointer>();

    /// <summary>An arrow at _side from the target, turned by _rotation degrees.</summary>
    public static void ArrowShow(object _owner, Transform _target, Vector3 _side, float _rotation)
    {
        var arrow = Create(_owner, "Arrow", _target);
        arrow.Points.Add(new Pointer.Point { Target = _target, Offset = _side });
        arrow.transform.rotation = Quaternion.Euler(0f, 0f, _rotation);
    }

    /// <summary>Starts a new hand of the owner at the target.</summary>
    public static void HandBegin(object _owner, Transform _target, EaseFunction _ease)
    {
        hands[_owner] = Create(_owner, "Hand", _target);
        HandAppend(_owner, _target, _ease);
    }

    /// <summary>Adds a point to the owner's hand (starting one if it has none).</summary>
    public static void HandAppend(object _owner, Transform _target, EaseFunction _ease = null, Vector3 _offset = default(Vector3))
    {
        Pointer hand;
        if (!hands.TryGetValue(_owner, out hand) || hand == null)
            hands[_owner] = hand = Create(_owner, "Hand", _target);
        hand.Points.Add(new Pointer.Point { Target = _target, Offset = _offset, Ease = _ease });
    }

    /// <summary>Removes every hint of the owner.</summary>
    public static void Hide(object _owner)
    {
        List<Pointer> list;
        if (_owner == null || !pointers.TryGetValue(_owner, out list))
            return;

        pointers.Remove(_owner);
        hands.Remove(_owner);
        foreach (var pointer in list)
        {
            if (pointer != null)
                Object.Destroy(pointer.gameObject);
        }
        var controller = _owner as ITutorialStageController;
        if (controller != null)
            controller.OnStopEvent -= OnOwnerStop;
    }

    /// <summary>A hint beside its target: under the same canvas for a UI target.</summary>
    private static Pointer Create(object _owner, string _name, Transform _target)
    {
        List<Pointer> list;
        if (!pointers.TryGetValue(_owner, out list))
        {
            pointers[_owner] = list = new List<Pointer>();
            var controller = _owner as ITutorialStageController;
            if (controller != null)
                controller.OnStopEvent += OnOwnerStop;
        }

        var go = new GameObject(_name);
        if (_target is RectTransform)
        {
            var canvas = _target.GetComponentInParent<Canvas>();
            if (canvas != null)
                go.transform.SetParent(canvas.transform, false);
            go.AddComponent<UnityEngine.UI.Image>().sprite = UnityEngine.Resources.Load<Sprite>("GUI/" + _name);
        }
        else
        {
            go.AddComponent<SpriteRenderer>().sprite = UnityEngine.Resources.Load<Sprite>("GUI/" + _name);
        }
        var pointer = go.AddComponent<Pointer>();
        list.Add(pointer);
        return pointer;
    }

    private static void OnOwnerStop(ITutorialStageController _controller)
    {
        Hide(_controller);
    }
}
