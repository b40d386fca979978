// Stand-in for NGUI's UITweener (global namespace): once played, a tween runs in Update from its
// start to its end value over `duration` after `delay`, sets the end value, disables itself and
// raises onFinished. Subclasses apply the eased factor in OnUpdate.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseInOut,
    }

    public Method method = Method.Linear;
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    // The tween whose onFinished is running; a tween restarted from its own callback does not
    // raise it again in the same call.
    private static UITweener current;

    private bool started;
    private float startTime;
    private float factor;
    private bool forward = true;

    protected abstract void OnUpdate(float factor, bool isFinished);

    protected virtual void Update()
    {
        float time = Time.time;
        float delta = Time.deltaTime;
        if (!started)
        {
            // No time of the frame before the start counts.
            started = true;
            startTime = time + delay;
            delta = 0f;
        }
        if (time < startTime)
        {
            return;
        }

        float step = duration > 0f ? delta / duration : 1f;
        factor += forward ? step : -step;
        if (duration <= 0f || (forward ? factor >= 1f : factor <= 0f))
        {
            factor = Mathf.Clamp01(factor);
            Sample(factor, true);
            enabled = false;
            if (current != this)
            {
                UITweener before = current;
                current = this;
                if (onFinished != null)
                {
                    foreach (EventDelegate callback in new List<EventDelegate>(onFinished))
                    {
                        if (callback != null)
                        {
                            callback.Execute();
                        }
                    }
                }
                current = before;
            }
        }
        else
        {
            Sample(factor, false);
        }
    }

    private void Sample(float factor, bool isFinished)
    {
        float value = Mathf.Clamp01(factor);
        if (method == Method.EaseInOut)
        {
            const float pi2 = Mathf.PI * 2f;
            value = value - Mathf.Sin(value * pi2) / pi2;
        }
        OnUpdate(value, isFinished);
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    private void Play(bool playForward)
    {
        forward = playForward;
        if (!enabled)
        {
            enabled = true;
            started = false;
        }
        Update();
    }

    /// <summary>Puts the tween back at its start (the end value when playing in reverse).</summary>
    public void ResetToBeginning()
    {
        started = false;
        factor = forward ? 0f : 1f;
        Sample(factor, false);
    }
}
