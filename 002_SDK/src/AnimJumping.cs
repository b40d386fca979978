using System.Collections;
using UnityEngine;

/// <summary>
/// Idle bounce: the object hops JumpHeight up and back down over JumpTime, then rests JumpPause,
/// over and over while enabled.
/// </summary>
public class AnimJumping : MonoBehaviour
{
    public float JumpHeight = 0.3f;
    public float JumpTime = 0.4f;
    public float JumpPause = 1f;
    /// <summary>Jumps along the object's own up axis instead of the world's.</summary>
    public bool JumpInLocalSpace = false;

    protected Vector3 baseScale;

    protected virtual void Awake()
    {
        baseScale = transform.localScale;
    }

    protected virtual void OnEnable()
    {
        StartCoroutine(JumpAnimation(transform, (JumpInLocalSpace ? transform.up : Vector3.up) * JumpHeight));
    }

    /// <summary>
    /// Moves target by offset along a half sine and back (from its position at the start of each
    /// hop), then waits JumpPause; loops until stopped.
    /// </summary>
    public IEnumerator JumpAnimation(Transform _target, Vector3 _offset)
    {
        var local = _target.parent != null ? _target.parent.InverseTransformVector(_offset) : _offset;
        while (true)
        {
            var start = _target.localPosition;
            for (var t = 0f; t < JumpTime; t += Time.deltaTime)
            {
                _target.localPosition = start + local * Mathf.Sin(Mathf.PI * t / JumpTime);
                yield return null;
            }
            _target.localPosition = start;
            yield return new WaitForSeconds(JumpPause);
        }
    }
}
