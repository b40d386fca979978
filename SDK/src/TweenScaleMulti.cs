using UnityEngine;

// Scale tween through Stages in turn (evenly spaced), each multiplied per axis by BaseScale.
public class TweenScaleMulti : UITweener
{
    public Vector3 BaseScale = Vector3.one;
    public Vector3[] Stages = new Vector3[0];

    // (Re)starts the tween on _go; earlier onFinished handlers are dropped, as NGUI's Begin does.
    public static TweenScaleMulti Begin(GameObject _go, float _duration, Vector3 _baseScale, params Vector3[] _keys)
    {
        var tween = _go.GetComponent<TweenScaleMulti>() ?? _go.AddComponent<TweenScaleMulti>();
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
        var last = Stages.Length - 1;
        var pos = factor * last;
        var i = Mathf.Clamp((int)pos, 0, Mathf.Max(0, last - 1));
        var stage = last <= 0 ? Stages[0] : Vector3.Lerp(Stages[i], Stages[i + 1], pos - i);
        transform.localScale = Vector3.Scale(BaseScale, stage);
    }
}
