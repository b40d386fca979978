using System.Collections;
using UnityEngine;

// Appearance of a sprite unit that idles by itself: while standing it picks a random idle state every few seconds.
public class UnitAppearance2D : UnitAppearance
{
	private bool isMoving;
	private Coroutine updater;

	public bool IsMoving
	{
		get { return isMoving; }
		set
		{
			isMoving = value;
			if (!IsAnimatorReady) return;
			if (value) Animator.CrossFade(MoveState.Hash, 0.2f);
			else PlayIdle();
		}
	}

	public void StartRandomUpdater()
	{
		if (updater == null && isActiveAndEnabled) updater = StartCoroutine(RandomIdle());
	}

	private IEnumerator RandomIdle()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(3f, 6f));
			if (!isMoving) PlayIdle();
		}
	}

	public void TriggerState(string _state)
	{
		if (IsAnimatorReady) Animator.CrossFade(_state, 0.2f);
	}

	public override void OnMove(Vector3 _target, float _speedFactor)
	{
		isMoving = true;
		base.OnMove(_target, _speedFactor);
	}

	public override void OnStop()
	{
		isMoving = false;
		base.OnStop();
	}

	private void OnDisable()
	{
		updater = null;
	}
}
