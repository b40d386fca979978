using System;
using System.Collections;
using Mimenia.SDK.Tools;
using UnityEngine;

// The port's ship: stays away until summoned (trip over, or sped up); shows a reward effect while rewards wait.
public class FlyingShip : Vehicle
{
	public static FlyingShip instance;

	public ParticleSystem RewardEffect;

	public long ReturnTime { get; set; }

	protected override void Awake()
	{
		base.Awake();
		instance = this;
		ReturnDelay = -1f;
	}

	private void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	// at the port, ready to load
	public void StartShip()
	{
		StopDriving();
		available = true;
		transform.position = path[path.count - 1];
	}

	public void Summon(Action _onReturn, int _delay)
	{
		if (_delay <= 0) Summon(_onReturn);
		else StartCoroutine(SummonLater(_onReturn, _delay));
	}

	private IEnumerator SummonLater(Action _onReturn, int _delay)
	{
		yield return new WaitForSeconds(_delay);
		Summon(_onReturn);
	}

	public void SpeedUp(Action _onReturn)
	{
		ReturnTime = Clocks.time;
		Summon(_onReturn);
	}

	public void PlayRewardEffect()
	{
		RewardEffect.Play();
	}

	public void StopRewardEffect()
	{
		RewardEffect.Stop();
	}
}
