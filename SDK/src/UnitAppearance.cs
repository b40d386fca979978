using System.Collections.Generic;
using UnityEngine;

// Looks of a unit: turns it toward where it walks and switches its Animator between the walk state and a random idle
// state.
public class UnitAppearance : MonoBehaviour
{
	public Animator Animator;
	// Node that is flipped to face the walk direction and squashed on taps.
	public Transform ScalingNode;
	public List<StringHashed> IdleAnimationStates = new List<StringHashed>();
	public StringHashed MoveState = "go";

	protected virtual void Awake()
	{
		if (Animator == null) Animator = GetComponentInChildren<Animator>();
		if (ScalingNode == null) ScalingNode = transform;
	}

	public bool IsAnimatorReady
	{
		get { return Animator != null && Animator.isActiveAndEnabled; }
	}

	public virtual void OnMove(Vector3 _target, float _speedFactor)
	{
		TurnToward(_target);
		if (!IsAnimatorReady) return;
		Animator.speed = _speedFactor;
		Animator.CrossFade(MoveState.Hash, 0.2f);
	}

	public virtual void OnStop()
	{
		PlayIdle();
	}

	public virtual void OnPause()
	{
		PlayIdle();
	}

	// Mirrors the scaling node so the unit looks toward the point.
	public void TurnToward(Vector3 _point)
	{
		if (ScalingNode == null) return;
		var dx = _point.x - transform.position.x;
		if (Mathf.Abs(dx) < 0.001f) return;
		var scale = ScalingNode.localScale;
		scale.x = Mathf.Abs(scale.x) * (dx < 0f ? -1f : 1f);
		ScalingNode.localScale = scale;
	}

	protected void PlayIdle()
	{
		if (!IsAnimatorReady || IdleAnimationStates.Count == 0) return;
		Animator.speed = 1f;
		Animator.CrossFade(IdleAnimationStates[Random.Range(0, IdleAnimationStates.Count)].Hash, 0.2f);
	}
}
