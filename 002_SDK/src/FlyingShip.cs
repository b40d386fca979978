using System;
using System.Collections;
using Mimenia.SDK.Tools;
using UnityEngine;

/// <summary>
/// The port's ship: a vehicle that stays away until summoned (when its trip time is over, or at
/// once when sped up) and shows a reward effect while rewards wait.
/// </summary>
public class FlyingShip : Vehicle
{
	public static FlyingShip instance;

	public ParticleSystem RewardEffect;

	/// <summary>Clocks time of the planned return.</summary>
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

	/// <summary>Puts the ship at the port, ready to load.</summary>
	public void StartShip()
	{
		StopDriving();
		available = true;
		if (path.count > 0) transform.position = path[path.count - 1];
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

	/// <summary>Cuts the trip short: the ship heads home now.</summary>
	public void SpeedUp(Action _onReturn)
	{
		ReturnTime = Clocks.time;
		Summon(_onReturn);
	}

	public void PlayRewardEffect()
	{
		if (RewardEffect != null) RewardEffect.Play();
	}

	public void StopRewardEffect()
	{
		if (RewardEffect != null) RewardEffect.Stop();
	}
}
