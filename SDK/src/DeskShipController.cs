/*
 * Drives the port desk: it fills the boat boxes from the port's requests, counts down while the
 * ship is away, and summons the ship once its arrival time passes. When a box's request is paid,
 * the quest behind it is completed and the port tries to send the ship, with a puff effect on
 * success. On ship return and reward, Refresh runs before Load because they were subscribed in
 * that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class DeskShipController : MonoBehaviour
{
	public static DeskShipController Instance;
	public Text TimeText;
	private EntityPort port;
	private bool speedUp = false;
	private Coroutine loading;

	[Tooltip("Первая награда")]
	public List<Item> FirstReward = new List<Item>();

	public BoatBoxes[] boatBoxes = new BoatBoxes[3];

	private void Refresh()
	{
		InitBoxes();

		if (port.NextArriveTime > 0)
		{
			HideBoxes(); 
			StartCoroutine(SetTime());
		}
	}

	private void Start()
	{
		this.speedUp = true;
	}

	private void Update()
	{
		if (Player.Current.Loaded && Player.Current.level >= this.port.Level && this.port.NextArriveTime > 0 && Clocks.time > this.port.NextArriveTime)
		{
			// Clearing the arrival time before Summon makes this run once instead of every frame.
			this.port.NextArriveTime = -1;
			this.port.Ship.Summon(null);
		}
	}

	private IEnumerator SetTime()
	{
		WaitForSeconds sec = new WaitForSeconds(1);
		// Updates the label each second until the arrival time is cleared, then empties it.
		while (port.NextArriveTime > 0)
		{
			TimeText.text = Clocks.SecToTime(port.NextArriveTime - Clocks.time);
			yield return sec;
		}
		TimeText.text = String.Empty;
	}

	private void OnEnable()
	{
		Instance = this;
		port = Player.Current.Entities.GetEntity<EntityPort>();
		port.OnShipReturn += Refresh;
		port.OnShipReturn += Load;
		port.OnShipSend += Refresh;

		port.OnGotReward += Refresh;
		port.OnGotReward += Load;

		Refresh();

		foreach (BoatBoxes t in boatBoxes)
		{
			t.OnComplete += OnComplete;
		}
	}

	private void OnComplete(EntityPort.Request request)
	{
		Player.Current.Tasks.QuestComplete(request.BaseQuest);

		if (this.port.TrySendShip())
		{
			SpawnPool pool = PoolManager.Pools["particles"];
			Transform spawned = pool.Spawn("Puff");
			spawned.transform.position = transform.position;
			// Plays every particle system under the spawned puff, inactive ones included, and
			// returns the puff to the pool after 4 seconds.
			foreach (ParticleSystem particle in spawned.GetComponentsInChildren<ParticleSystem>(true))
			{
				particle.Play();
			}
			pool.Despawn(spawned, 4.0f);
		}
	}

	private void OnDisable()
	{
		this.port.OnShipSend -= this.Refresh;
		this.port.OnShipReturn -= this.Refresh;
		this.port.OnShipReturn -= this.Load;
		this.port.OnGotReward -= this.Refresh;
		this.port.OnGotReward -= this.Load;

		foreach (BoatBoxes t in this.boatBoxes)
		{
			t.OnComplete -= this.OnComplete;
		}
	}

	public BoatBoxes GetBox(EntityPort.Request request)
	{
		return this.boatBoxes.ToList().Find(x => x.TargetRequest == request);
	}

	private void Load()
	{
		if (this.port.Level > Player.Current.level)
		{
			return;
		}

		this.StopCoroutine(ref this.loading);
		this.loading = this.StartCoroutine(this.LoadBoxes());
	}

	private IEnumerator LoadBoxes()
	{
		// Loads at most as many boxes as there are both requests and boxes, one every half second.
		int max = this.port.Requests.Length > this.boatBoxes.Length ? this.boatBoxes.Length : this.port.Requests.Length;
		for (int i = 0; i < max; ++i)
		{
			this.boatBoxes[i].Load();
			yield return new WaitForSeconds(.5f);
		}
	}

	private void InitBoxes()
	{
		if (this.port.Level > Player.Current.level || !Player.Current.IsCurrent())
		{
			this.HideBoxes();
			return;
		}

		int i = 0;
		var requests = this.port.Requests;
		foreach (var box in this.boatBoxes)
		{
			// Boxes beyond the request count get null, which hides them: 2 requests and 3 boxes
			// hide the third box.
			var request = i < requests.Length ? requests[i] : null;
			box.Init(request);
			++i;
		}
	}

	public void HideBoxes()
	{
		foreach (var box in this.boatBoxes)
		{
			box.Hide();
		}
	}
}
