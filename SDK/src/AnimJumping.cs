using System.Collections;
using UnityEngine;

// Idle bounce: hops JumpHeight up and down over JumpTime, rests JumpPause, again while enabled.
public class AnimJumping : MonoBehaviour
{
    public float JumpHeight = 0.3f;
    public float JumpTime = 0.4f;
    public float JumpPause = 1f;
    // Jumps along the object's own up axis instead of the world's.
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

    // Moves _target by _offset along a half sine and back, then waits; loops until stopped.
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
