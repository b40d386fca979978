/*
 * Drives a present box that hops its lid, and optionally itself, through the inherited jump
 * animation, and that opens by squashing its bottom and launching a falling copy of the lid. Awake
 * stores the start positions of Bottom and Top. SetIdle stops coroutines and restores those
 * positions, the inherited baseScale and the lid's visibility. OnEnable, SetJumping and OpenUp all
 * call SetIdle first, which cancels any animation already running.
 */
using System.Collections;
using UnityEngine;

public class ChristmasTreePresent : AnimJumping {

	public Transform Bottom;
	public Transform Top;

	private Vector3 bottomStartPosition;
	private Vector3 topStartPosition;

	/// <summary>
	/// Bottom and Top must be assigned before Awake runs, because SetIdle restores them to the
	/// positions stored here.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		bottomStartPosition = Bottom.localPosition;
		topStartPosition = Top.localPosition;
	}

	public void SetIdle() {
		StopAllCoroutines();
		Bottom.localPosition = bottomStartPosition;
		transform.localScale = baseScale;
		Top.localPosition = topStartPosition;
		Top.gameObject.SetActive(true);
	}

	protected override void OnEnable() {
		SetIdle();
		base.OnEnable();
		// While the box is enabled, only the lid hops, to 30% of JumpHeight; a JumpHeight of 2
		// gives a hop of 0.6 upward.
		StartCoroutine(JumpAnimation(Top, Vector3.up * JumpHeight * 0.3f));
	}

	public void SetJumping() {
		SetIdle();
		// The whole box jumps along its own up axis when JumpInLocalSpace is set, and along world
		// up otherwise.
		StartCoroutine(JumpAnimation(transform, (JumpInLocalSpace ? transform.up : Vector3.up) * JumpHeight));
		StartCoroutine(JumpAnimation(Top, Vector3.up * JumpHeight * 0.3f));
	}

	/// <summary>
	/// The coroutine is returned so that a caller can yield on it until the lid has flown off.
	/// </summary>
	public Coroutine OpenUp() {
		SetIdle();
		return StartCoroutine(ROpenUp());
	}

	protected IEnumerator ROpenUp() {
		var bottomScale = Bottom.transform.localScale;
		var twn = TweenScaleMulti.Begin(Bottom.gameObject, 0.4f, bottomScale, Vector3.one, new Vector3(1.1f, 0.75f, 1.1f));
		while (twn.enabled) yield return null;

		TweenScaleMulti.Begin(Bottom.gameObject, 0.1f, bottomScale, new Vector3(1.1f, 0.85f, 1.1f), new Vector3(0.95f, 1.1f, 0.95f), Vector3.one);

		// The copy is parented under Top with an identity local transform and then detached while
		// keeping its world pose, so it starts exactly where the lid is; the real lid is hidden at
		// the end.
		var topCopy = Instantiate(Top.gameObject);
		var topTransform = topCopy.transform;
		topTransform.SetParent(Top, false);
		topTransform.localPosition = Vector3.zero;
		topTransform.localScale = Vector3.one;
		topTransform.localRotation = Quaternion.identity;
		topTransform.SetParent(null, true);
		var prt = topCopy.AddComponent<ObjectParticle>();
		prt.UseBounce = true;
		prt.Life = UnityEngine.Random.Range(1.3f, 2f);
		prt.AngleSpeed = new Vector3(0, 0, UnityEngine.Random.Range(-270f, 270f));
		// The copy is launched at 6 units upward plus a random horizontal component.
		prt.Speed = Vector3.up*6 + new Vector3(2f, 0f, 2f).RandomXZ(-1, 1);
		prt.Gravity = Vector3.down * 9.81f;
		Top.gameObject.SetActive(false);
	}
}
