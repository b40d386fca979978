/*
 * Clickable unit that starts wandering in Start. It follows the path of a UnitPathMono if
 * AutomaticWalkTarget has one. Otherwise it wanders inside the collider of a MapObject on that
 * target, or the target's own BoxCollider. A tap pauses it for 2 seconds, plays a
 * squash-and-stretch scale tween, and passes the tap to the enclosing MapObject. Half size and
 * speed come from the entity data when a View exists.
 */
using System.Collections.Generic;
using Candlelight.UI;
using Mimenia.SDK;
using UnityEngine;

public class YardUnit : Unit, IClickable
{
    public GameObject AutomaticWalkTarget;

    protected Collider collider;
    [SerializeField] protected float speed = 1f;

    private MapObject view;

    protected override void Awake()
    {
        base.Awake();

        collider = GetComponent<Collider>();
        if (appearance == null && appearancePrefab != null)
        {
            SetupAppearance();
        }
    }

    private void Start()
    {
        // The enclosing MapObject that receives taps. It may be null, which the tap handler
        // checks.
        view = GetComponentInParent<MapObject>();

        if (AutomaticWalkTarget)
        {
            UnitPathMono pathMono = AutomaticWalkTarget.GetComponent<UnitPathMono>();
            if (pathMono != null)
            {
                MoveAround(pathMono.Path);
            }
            else
            {
                // This local hides the collider field for the rest of the block.
                BoxCollider collider;
                MapObject target = AutomaticWalkTarget.GetComponent<MapObject>();
                if (target == null)
                {
                    collider = AutomaticWalkTarget.GetComponent<BoxCollider>();
                    if (collider == null)
                    {
                        // With no path, no map object and no box collider, the unit stays idle.
                        return;
                    }
                }
                else
                {
                    collider = target.Collider;
                }
                // The wander area is centred on the collider's point, with the collider's x and z
                // sizes.
                MoveAroundGlobal(collider.GetPoint(), collider.size.xz());
            }
        }
    }

    public void OnTap()
    {
        Pause(2f);
        appearance.OnPause();
        // Scale keyframes over 0.3 seconds: squashed flat and wide, then stretched upward, then
        // back to one.
        TweenScaleMulti.Begin(appearance.ScalingNode.gameObject,
            0.3f,
            Vector3.one,
            Vector3.one,
            new Vector3(1.1f, 0.8f, 1.1f),
            new Vector3(0.95f, 1.1f, 0.95f),
            Vector3.one);

        if (view != null)
        {
            view.OnTap();
        }
    }

    public void Set(Vector3 yardCenter, float yardWidth, float yardHeight)
    {
    }

    protected override float GetHalfSize()
    {
        float size = 0.5f;
        if (View != null)
        {
            size = FilterValues.GetValue(View.Entity.EntityData, "size", size);
        }
        // Returns half of the size. For example, an entity size of 2 gives 1, and the default 0.5
        // gives 0.25.
        return size*0.5f;
    }

    protected override float GetSpeed()
    {
        float value = 0.5f;
        if (View != null)
        {
            value = FilterValues.GetValue(View.Entity.EntityData, "speed", value);
        }
        return value;
    }

    protected override List<Unit> GetOthers()
    {
        // A new empty list on each call, so yard units avoid no other units.
        return new List<Unit>();
    }
}
