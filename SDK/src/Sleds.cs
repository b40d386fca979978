/*
 * Animates a sleigh with reindeer that moves along its path and hands out the rewards of the
 * EntitySleds it belongs to. Path callbacks pick the stay, take, go and run animations. OnMove
 * keeps the shadows on the ground and switches between walking and running by smoothed speed.
 * Reward effects are held back between the entity's before-collect and collect events. They are
 * released from the sleigh once its give animation starts.
 */
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using UnityEngine;

public class Sleds : Vehicle, IClickable
{
	public Animator Anim;
	public SpriteRenderer[] Shadows;
	public UnitAppearance2D[] Reindeers;
	public ParticleSystem RewardEffect;

	private Transform[] shadowTran;
	private float[] shadowGroundY;

	private EntitySleds owner;
	private float speedSaved;



	protected override bool UseOrientPath()
	{
		return false;
	}

	protected override void Awake()
	{
		// prepare movement
		base.Awake();

		this.available = true;
		this.collider.enabled = true;
		this.transform.position = this.path[this.path.count - 1];

		// prepare shadows
		this.shadowTran = new Transform[this.Shadows.Length];
		this.shadowGroundY = new float[this.Shadows.Length];
		for (int i = this.Shadows.Length - 1; i >= 0; --i)
		{
			this.shadowTran[i] = this.Shadows[i].transform;
			// Records each shadow's starting height as the ground level it stays pinned to while
			// moving.
			this.shadowGroundY[i] = this.shadowTran[i].position.y;
		}
	}

	protected override void Start()
	{
		base.Start();

		EntityView view = this.GetComponentInParent<EntityView>();
		if (view != null)
		{
			// The owner comes from the EntityView above this object; without one, no reward events
			// are handled and only the plain stay animation plays.
			this.owner = view.Entity as EntitySleds;
		}

		if (this.owner != null)
		{
			this.owner.OnBeforeCollectReward += this.DoBeforeCollect;
			this.owner.OnCollectReward += this.OnCollected;
		}

		SetStayAnim();
	}

	private void DoBeforeCollect()
	{
		// Begins a delay so item effects collect until OnCollected ends it.
		this.owner.Player.Items.EffectDelayBegin();
	}

	private void OnDestroy()
	{
		if (this.owner != null)
		{
			this.owner.OnBeforeCollectReward -= this.DoBeforeCollect;
			this.owner.OnCollectReward -= this.OnCollected;
		}
	}

	private void OnCollected(bool _isCollected)
	{
		// The delay ends on every collect event, but the held effects are executed only if
		// something was collected.
		PlayerItems.EffectStack effect = this.owner.Player.Items.EffectDelayEnd();
		if (_isCollected)
		{
			this.RewardEffect.Stop();
			this.StartCoroutine(this.PlayCollectRoutine(effect));
		}
	}

	private IEnumerator PlayCollectRoutine(PlayerItems.EffectStack _effect)
	{
		this.Anim.CrossFadeInFixedTime("stay_give", 0.2f);
		foreach (var buf in _effect.Stack)
		{
			buf.Object = this.gameObject;
		}

		yield return new WaitForSeconds(0.3f);
		this.owner.Player.Items.EffectDelayExecute(_effect);
	}

	private void SetStayAnim()
	{
		this.RewardEffect.Stop();
		AudioController.Stop("sleds");
		if (this.owner == null)
		{
			this.Anim.CrossFadeInFixedTime("stay", 0.2f);
		}
		else
		{
			// Pending rewards show the loaded idle animation and the reward particles.
			this.Anim.CrossFadeInFixedTime(this.owner.Rewards.Count > 0 ? "stay_produkt" : "stay", 0.2f);
			if (this.owner.Rewards.Count > 0)
				this.RewardEffect.Play();
		}

		foreach (var reindeer in this.Reindeers)
		{
			reindeer.IsMoving = false;
			reindeer.StartRandomUpdater();

			if (reindeer.IsAnimatorReady)
			{
				// A random speed and start offset keep the reindeer from idling in step.
				reindeer.Animator.speed = Random.Range(.97f, 1.03f);
				reindeer.Animator.CrossFade(reindeer.IdleAnimationStates.GetRandom().Hash, 0.2f, 0, Random.value);
			}
		}
	}
	
	public void OnTap()
	{
		if (this.owner != null)
			this.owner.GetData<ComponentMapObjectData>().OnObjectSelect();
	}

	protected override void PathBegin()
	{
		this.speedSaved = 0f;
		this.ToggleWiggle(false);
		this.ToggleTilt(false);
		base.PathBegin();
	}

	protected override void PathDone()
	{
		AudioController.Stop("sleds");
		// Read before base.PathDone so the second puff uses the state from before the base call.
		bool isGoingBack = this.IsGoingBack;
		if (this.IsGoingBack)
		{
			ClickerObjectBase.PlayPuff(this.transform.position, "Puff");
			this.Anim.Play("run_back");
		}
		else
		{
			this.SetStayAnim();
		}

		base.PathDone();
		if (isGoingBack)
			ClickerObjectBase.PlayPuff(this.transform.position, "Puff");
	}

	protected override void OnMove(Transform _trans, Vector3 _positionPrevious, Vector3 _positionCurrent, Quaternion _nodeRotation)
	{
		base.OnMove(_trans, _positionPrevious, _positionCurrent, _nodeRotation);

		// shadows
		for (int i = this.Shadows.Length - 1; i >= 0; --i)
		{
			// The shadow fades with height above its ground: 2 units up gives alpha 0.5, and 4 or
			// more hides it.
			float alpha = Mathf.Clamp01((_positionCurrent.y - this.shadowGroundY[i]) * 0.25f);
			this.shadowTran[i].position = this.shadowTran[i].position.SetY(this.shadowGroundY[i]);
			this.Shadows[i].color = new Color(1, 1, 1, 1 - alpha);
		}

		// anims
		bool oldState = this.speedSaved > 0.6f;
		// Horizontal squared step over frame time, smoothed 5% per move; a smoothed value above
		// 0.6 counts as running.
		float delta = (_positionCurrent - _positionPrevious).SetY(0).sqrMagnitude / Time.deltaTime;
		this.speedSaved = Mathf.Lerp(this.speedSaved, delta, 0.05f);
		bool newState = this.speedSaved > 0.6f;
		if (this.IsGoingBack)
		{
			this.Anim.CrossFadeInFixedTime(newState ? "run" : "go", 0.2f);
		}
		else
		{
			this.Anim.CrossFadeInFixedTime(newState ? "run_back" : "go_back", 0.2f);
		}

		foreach (var reindeer in this.Reindeers)
		{
			// Reindeer cross-fade only when the run threshold is crossed, so their animation is
			// not restarted on each move.
			if (reindeer.IsAnimatorReady && oldState != newState)
				reindeer.Animator.CrossFade(newState ? "go_2" : "go", 0.2f, 0, Random.value);
			// Speed follows the raw value within 0.6 to 1: for example, 0.04 gives 0.8.
			reindeer.Animator.speed = Mathf.Clamp(.6f + delta * 5, .6f, 1f);
		}
	}

	protected override IEnumerator StartPathPrepareRoutine(Transform[] _path)
	{
		if (this.IsGoingBack)
		{
			this.Anim.Play("stay_takes");
			// Waits one frame so the state info reflects stay_takes, then waits out its remainder:
			// 0.9 s of a 1.2 s clip at 0.25.
			yield return null;
			AnimatorStateInfo info = this.Anim.GetCurrentAnimatorStateInfo(0);
            yield return new WaitForSeconds(info.length * (1f - info.normalizedTime));
			AudioController.Play("sleds", transform);
            this.Anim.CrossFade("go", 0.2f);
            foreach (var unit in this.Reindeers)
                unit.Animator.CrossFade("go", 0.2f);
        }
		else
		{
			this.Anim.Play("run_back");
			foreach (var reindeer in this.Reindeers)
				reindeer.TriggerState("go_2");

			yield return null;
		}
	}
}
