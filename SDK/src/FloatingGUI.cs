/*
 * Creates hint images for an owner object and keeps them until that owner is hidden. Create builds
 * each image and records it in the owner's list. On the owner's first image, it hooks Hide to the
 * stop event if the owner is a tutorial stage controller. An arrow holds a single point and so
 * stays at its target, while a hand loops through the points appended to it, one leg per StepTime
 * seconds.
 */
using System.Collections.Generic;
using Mimenia.SDK.Tutorial;
using UnityEngine;

// Pointer hints (arrow, moving hand) per owner, until Hide(owner) or the owner's tutorial run stops.
public static class FloatingGUI
{
    public class Pointer : MonoBehaviour
    {
        public class Point
        {
            public Transform Target;
            public Vector3 Offset;
            public EaseFunction Ease;

            public Vector3 Position
            {
                get { return Target.position + Offset; }
            }
        }

        public readonly List<Point> Points = new List<Point>();
        // Seconds from one point to the next.
        public float StepTime = 1f;

        private void LateUpdate()
        {
            // Points whose target has been destroyed are dropped; with none left, the pointer
            // stays where it was.
            Points.RemoveAll(p => p.Target == null);
            if (Points.Count == 0)
                return;

            // Global time sets the phase: with StepTime 1, three points and Time.time 7.25, t is
            // 7.25 and step is 7 % 3 = 1, so the pointer moves from point 1 to point 2 at k =
            // 0.25. After the last point it wraps to the first.
            var t = Time.time / StepTime;
            var step = (int)t % Points.Count;
            var from = Points[step];
            var to = Points[(step + 1) % Points.Count];
            // Each leg uses the easing of the point it heads to, linear when none was given,
            // applied to each axis separately.
            var ease = to.Ease ?? Easing.linear;
            var k = t - (int)t;
            var a = from.Position;
            var b = to.Position;
            transform.position = new Vector3(ease(a.x, b.x, k), ease(a.y, b.y, k), ease(a.z, b.z, k));
        }
    }

    private static readonly Dictionary<object, List<Pointer>> pointers = new Dictionary<object, List<Pointer>>();
    private static readonly Dictionary<object, Pointer> hands = new Dictionary<object, Pointer>();

    public static void ArrowShow(object _owner, Transform _target, Vector3 _side, float _rotation)
    {
        var arrow = Create(_owner, "Arrow", _target);
        arrow.Points.Add(new Pointer.Point { Target = _target, Offset = _side });
        arrow.transform.rotation = Quaternion.Euler(0f, 0f, _rotation);
    }

    // Starts a new hand of the owner at the target.
    public static void HandBegin(object _owner, Transform _target, EaseFunction _ease)
    {
        // The new hand replaces the owner's current one for later appends; the earlier hand stays
        // in the owner's list, and on screen, until Hide.
        hands[_owner] = Create(_owner, "Hand", _target);
        HandAppend(_owner, _target, _ease);
    }

    public static void HandAppend(object _owner, Transform _target, EaseFunction _ease = null, Vector3 _offset = default(Vector3))
    {
        Pointer hand;
        // Appending without a prior HandBegin creates the hand here.
        if (!hands.TryGetValue(_owner, out hand))
            hands[_owner] = hand = Create(_owner, "Hand", _target);
        hand.Points.Add(new Pointer.Point { Target = _target, Offset = _offset, Ease = _ease });
    }

    public static void Hide(object _owner)
    {
        List<Pointer> list;
        // An owner with no hints is ignored, so a repeated Hide does nothing.
        if (!pointers.TryGetValue(_owner, out list))
            return;

        pointers.Remove(_owner);
        hands.Remove(_owner);
        foreach (var pointer in list)
            Object.Destroy(pointer.gameObject);
        var controller = _owner as ITutorialStageController;
        if (controller != null)
            controller.OnStopEvent -= Hide;
    }

    // A hint image: in the target's canvas for a UI target, a sprite in the world otherwise.
    private static Pointer Create(object _owner, string _name, Transform _target)
    {
        List<Pointer> list;
        if (!pointers.TryGetValue(_owner, out list))
        {
            pointers[_owner] = list = new List<Pointer>();
            var controller = _owner as ITutorialStageController;
            if (controller != null)
                controller.OnStopEvent += Hide;
        }

        var go = new GameObject(_name);
        // The sprite is loaded from Resources at GUI/ plus the name passed in, Arrow or Hand.
        var sprite = UnityEngine.Resources.Load<Sprite>("GUI/" + _name);
        var canvas = _target.GetComponentInParent<Canvas>();
        if (canvas != null)
        {
            // Under a canvas the image joins the target's canvas without keeping its world
            // transform; otherwise the sprite object stays at the scene root.
            go.transform.SetParent(canvas.transform, false);
            go.AddComponent<UnityEngine.UI.Image>().sprite = sprite;
        }
        else
        {
            go.AddComponent<SpriteRenderer>().sprite = sprite;
        }
        var pointer = go.AddComponent<Pointer>();
        list.Add(pointer);
        return pointer;
    }
}
