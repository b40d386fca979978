/*
 * Shows snowman decorations: each ItemModifier links an item id to renderers and sprites that are
 * turned on once the owner's ItemsAcquired contains that id. OnEnable, which Init also calls, runs
 * OnDisable first so that handlers are never added twice, then subscribes to the owner's events
 * and applies its current state. In UPGRADE the build animation plays and only acquired
 * decorations are visible. In other states every linked renderer is enabled again and the idle
 * animation plays.
 */
using System;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using UnityEngine;

public class EntitySnowmanView : MonoBehaviour, IEntityView {
	[Serializable]
	private class ItemModifier {
		[Id(typeof(ItemDatabase))]
		public int ItemID;
		public SpriteLink[] Links = new SpriteLink[0];

		[Serializable]
		public class SpriteLink {
			public SpriteRenderer Renderer;
			public Sprite Sprite;
		}
	}

	[NonSerialized]
	public EntitySnowman Owner;

	public Animator Anim;
	private bool renderersDisabled;

	public StringHashed Idle = "stay";
	public StringHashed Build = "birth_1";

	[SerializeField]
	private ItemModifier[] mods = new ItemModifier[0];

	/// <summary>
	/// Unity calls Reset in the editor; it fills Anim from the children, including inactive ones.
	/// </summary>
	private void Reset() {
		Anim = GetComponentInChildren<Animator>(true);
	}

	public void Init(EntityBase _base, EntityData _data) {
		Owner = _base as EntitySnowman;
		OnEnable();
	}

	private void OnEnable() {
		if (Owner == null) {
			return;
		}
		OnDisable();
		Owner.OnStateChangedEvent += StateChanged;
		Owner.OnItemAcquired += Sold;

		StateChanged(Owner, Owner.CurrentEntityState);
	}

	private void OnDisable() {
		if (Owner == null) {
			return;
		}

		Owner.OnStateChangedEvent -= StateChanged;
		Owner.OnItemAcquired -= Sold;
	}

	private void Sold(Item[] _items) {
		for (int i = 0; i < mods.Length; i++) {
			var e = mods[i];
			// Puffs play at the renderers of every acquired item, not only the items just sold.
			if (!Owner.ItemsAcquired.Contains(e.ItemID)) {
				continue;
			}

			foreach (ItemModifier.SpriteLink link in e.Links) {
				ClickerObjectBase.PlayPuff(link.Renderer.transform.position, "Puff");
			}
		}

		UpdateView();
	}

	public void UpdateView() {
		// This flag tells StateChanged to enable every renderer again once the state leaves
		// UPGRADE.
		renderersDisabled = true;
		for (int i = 0; i < mods.Length; i++) {
			foreach (ItemModifier.SpriteLink link in mods[i].Links) {
				link.Renderer.enabled = false;
			}
		}

		for (int i = 0; i < mods.Length; i++) {
			var e = mods[i];
			if (!Owner.ItemsAcquired.Contains(e.ItemID)) {
				continue;
			}

			foreach (ItemModifier.SpriteLink link in e.Links) {
				link.Renderer.enabled = true;
				link.Renderer.sprite = link.Sprite;
			}
		}
	}

	private void StateChanged(EntityBase _entityBase, EntityState _entityState) {
		switch (_entityState) {
			case EntityState.UPGRADE:
				Anim.Play(Build.Hash);
				UpdateView();
				break;
			default:
				if (renderersDisabled) {
					for (int i = 0; i < mods.Length; i++) {
						foreach (ItemModifier.SpriteLink link in mods[i].Links) {
							// Renderers of items that were never acquired are enabled too, each
							// keeping whatever sprite it already has.
							link.Renderer.enabled = true;
						}
					}
					renderersDisabled = false;
				}
				Anim.Play(Idle.Hash);
				break;
		}
	}
}
