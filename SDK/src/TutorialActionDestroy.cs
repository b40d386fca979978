/*
 * Removes the stage's targets, either outright or after a squash-and-shrink animation. Begin
 * collects transforms from the entity targets and then, if needed, from the UI targets. It starts
 * routine on Player.Current, and routine runs one KillIt coroutine per transform. KillIt tweens
 * the scale to zero, optionally plays a puff and destroys the object. WaitForAnimation decides
 * whether Complete is called right away in Begin or by routine after every KillIt has finished.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;

public class TutorialActionDestroy : TutorialAction
{
    public const string Name = "Entities/Destroy";

    public bool WaitForAnimation;
    public bool UsePuffEffect;

    public bool FirstTargetOnly = true;
    public bool UseAnimation = true;

    protected override void Begin()
    {
        // Without animation the targets are destroyed outright; with animation they are scaled to
        // zero first.
        if(!UseAnimation)
        {
            DestroyTargets();
            Complete();
            return;
        }

        // Sized to both lists, so adding transforms never reallocates.
        List<Transform> targetList = new List<Transform>(Owner.Targets.Count + Owner.UITargets.Count);

        foreach (var t in Owner.Targets)
        {
            if (t == null || t.ViewObject == null) continue;

            targetList.Add(t.ViewObjectTransform);

            if (FirstTargetOnly) break;
        }

        // UI targets are consulted when every target is wanted, or as a fallback when no entity
        // target had a view object.
        if(!FirstTargetOnly || targetList.Count == 0)
            foreach(var t in Owner.UITargets)
            {
                // Transforms that are RectTransforms are skipped, so only non-RectTransform
                // objects from the UI list are animated.
                if (t == null || t.transform is UnityEngine.RectTransform) continue;

                targetList.Add(t.transform);

                if (FirstTargetOnly) break;
            }

        if (targetList.Count > 0)
        {
            Player.Current.StartCoroutine(routine(targetList));

            // With WaitForAnimation set, the step completes once the targets are destroyed.
            if (!WaitForAnimation)
                Complete();
        } else Complete();
    }

    IEnumerator routine(List<Transform> _targets)
    {
        // All kills start before any is awaited, so the targets animate together. Yielding each
        // Coroutine in turn ends after the slowest one.
        var kills = new List<Coroutine>();
        foreach (var t in _targets)
            if (t != null)
            {
                kills.Add(Player.Current.StartCoroutine(KillIt(t)));
            }

        foreach (var kill in kills)
            yield return kill;
        if (WaitForAnimation)
            Complete();
    }


    IEnumerator KillIt(Transform _target)
    {
        // Waits one frame before the tween starts.
        yield return null;

        // The sign of the current x scale is carried into every keyframe so a mirrored object
        // stays mirrored while it squashes. For example, a localScale.x of -2 gives xSign -1 and a
        // first key of (-1,1,1).
        float xSign = _target.localScale.x > 0 ? 1 : -1;

        // The position is taken before the tween so the puff plays where the object stood.
        Vector3 pos = _target.position;

        TweenScaleMulti.Begin(_target.gameObject, 0.5f, _target.localScale, new Vector3[] {
            new Vector3(xSign, 1, 1),
            new Vector3(xSign * 1.2f, 0.9f, 1.2f),
            new Vector3(xSign * 1.15f, 0.95f, 1.15f),
            new Vector3(xSign * 1.1f, 1.1f, 1.1f),
            new Vector3(xSign, 1f, 1f),
            Vector3.zero
        });

        // Matches the 0.5 second tween duration, so destruction happens once the scale has reached
        // zero.
        yield return new WaitForSeconds(0.5f);
        if (UsePuffEffect)
        {
            ClickerObjectBase.PlayPuff(pos, "Puff");
        }

        // Squashed, the target is destroyed: an entity through its view, another object itself.
        var view = _target.GetComponent<EntityView>();
        if (view != null && view.Entity != null)
            view.Entity.Destroy(false, true);
        else
            UnityEngine.Object.Destroy(_target.gameObject);
    }

    /// <summary>
    /// Used when UseAnimation is false. With FirstTargetOnly, the return after the first destroyed
    /// entity means the UI targets are left untouched whenever any non-null entity target exists.
    /// </summary>
    void DestroyTargets()
    {
        foreach(var t in Owner.Targets)
        {
            if (t == null) continue;

            t.Destroy(false, true);

            if (FirstTargetOnly) return;
        }

        foreach(var t in Owner.UITargets)
        {
            if (t == null || t.transform is UnityEngine.RectTransform) continue;

            UnityEngine.Object.Destroy(t);

            if (FirstTargetOnly) return;
        }
    }
}
