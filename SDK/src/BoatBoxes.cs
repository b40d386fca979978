/*
 * Shows one port request as a box. While open, its bubble shows the required item, and tapping the
 * box pays for it. A successful payment marks the request complete and re-runs Init, which
 * switches the box to its closed reward view. It then reports the request to whatever is
 * subscribed to OnComplete.
 */
using System;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using Item = Mimenia.SDK.Items.Item;
using Debug = Mimenia.SDK.Debug;

public class BoatBoxes : MonoBehaviour, IClickable
{
	public BoatBubble bubble;
	public SpriteRenderer rewardImage;
	public Animator MyAnimator;

	[NonSerialized]
	public EntityPort.Request TargetRequest;
	/// <summary>
	/// True while the box is shown closed. It starts true, so a request already complete on its
	/// first Init snaps to Close without the closing animation or sound.
	/// </summary>
	private bool _imClose = true;
	public Action<EntityPort.Request> OnComplete;



	public void OnTap()
	{
		if (Player.Current != Player.Active)
		{
			return;
		}

		if (this.TargetRequest != null && !this.TargetRequest.IsComplete)
		{
			this.Pay();
		}
	}

	private void Pay()
	{
		Payment.Pay(
			this.TargetRequest.Item,
			() =>
			{
				this.TargetRequest.IsComplete = true;
				this.Init(this.TargetRequest);

				if (this.OnComplete != null) this.OnComplete(this.TargetRequest);
			},
			null,
			this.gameObject,
			"Payment.Pay"
		);
	}

	public void Init(EntityPort.Request _request)
	{
		if (_request == null || !FlyingShip.instance.available)
		{
			this.Hide();
			return;
		}

		this.TargetRequest = _request;
		if (!this.TargetRequest.IsComplete)
		{
			this._imClose = false;
			this.bubble.Init(_request.Item);
			rewardImage.enabled = false;
			MyAnimator.CrossFade("Open", 0);
		}
		else
		{
			this.bubble.Active = false;

			rewardImage.enabled = true;
			// Shows the first Tool reward if there is one, otherwise the first reward, so Rewards
			// must not be empty.
			Item item = this.TargetRequest.Rewards.ToList().Find(x => x.Category == ItemCategory.Tool);
			rewardImage.sprite = item != null ? item.Data.icon : this.TargetRequest.Rewards[0].Data.icon;
			if (!_imClose)
			{
				this.MyAnimator.CrossFade("Closing", 0);
				AudioController.Play("box");
			}
			else this.MyAnimator.CrossFade("Close", 0);
			this._imClose = true;
		}
	}

	public void OnLoad()
	{
		if (this.TargetRequest != null)
		{
			this.Init(this.TargetRequest);
		}
	}

	public void Load()
	{
		if (this.TargetRequest != null && this.TargetRequest.IsComplete)
		{
			this.Init(this.TargetRequest);
			return;
		}

		this.gameObject.SetActive(true);
		this.MyAnimator.CrossFade("Opening", 0);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
