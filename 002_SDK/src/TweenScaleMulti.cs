using UnityEngine;

/// <summary>
/// Scale tween through several stages in turn, evenly spaced over the duration. Each stage is
/// multiplied (per axis) by BaseScale.
/// </summary>
public class TweenScaleMulti : UITweener
{
    public Vector3 BaseScale = Vector3.one;
    public Vector3[] Stages = new Vector3[0];

    /// <summary>
    /// Starts (or restarts) the tween on go from the first key; earlier onFinished handlers are
    /// dropped, as NGUI's Begin does.
    /// </summary>
    public static TweenScaleMulti Begin(GameObject _go, float _duration, Vector3 _baseScale, params Vector3[] _keys)
    {
        var tween = _go.GetComponent<TweenScaleMulti>();
        if (tween == null)
            tween = _go.AddComponent<TweenScaleMulti>();

        tween.BaseScale = _baseScale;
        tween.Stages = _keys;
        tween.duration = _duration;
        tween.onFinished.Clear();
        tween.enabled = true;
        tween.ResetToBeginning();
        tween.PlayForward();
        return tween;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (Stages == null || Stages.Length == 0)
            return;

        var last = Stages.Length - 1;
        var pos = Mathf.Clamp01(factor) * last;
        var i = Mathf.Min((int)pos, Mathf.Max(0, last - 1));
        var stage = last == 0 ? Stages[0] : Vector3.Lerp(Stages[i], Stages[i + 1], pos - i);
        transform.localScale = Vector3.Scale(BaseScale, stage);
    }
}
