/*
 * A producer that wanders the nearest clicker area and runs on charges. Feeding it removes or pays
 * for the first recipe's components and refills Charges to ChargesMax, and each later job costs
 * one charge. With no charges, drop or job left it is hungry: it stops walking, the map focuses it
 * on tap, and the animator shows hunger. Ready and collect events switch the map size between 2
 * and 1 units, and Charges is saved under "c".
 */
using System;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Mimenia.SDK.Entities
{
	[RequireComponent(typeof(ComponentMapObject))]
	public class EntityMovingProducer : EntityProducer
	{
		protected Unit Unit;
		private int charges;

		public Item Request;

		public int Charges
		{
			get { return charges; }
			set
			{
				charges = value;
				UpdateFocus();
			}
		}

		private bool IsHungry
		{
			// Hungry means no charges, no unclaimed drop and no running job.
			get { return Charges <= 0 && !jobs.GotDrop() && !jobs.GotJob(); }
		}

		/// <summary>
		/// Every write to Charges refreshes tap focus, and when an animator exists it also updates
		/// the animation and restarts movement.
		/// </summary>
		private void UpdateFocus()
		{
			map.FocusOnTap = IsHungry;
			
			if (anim != null)
			{
				anim.SetBool("IsHungry", IsHungry);
				anim.SetTrigger("Idle");
				StartMove();
			}
		}

		public int ChargesMax { get; protected set; }


		protected override void Init()
		{
			UseAnimator = false;
			
			base.Init();

			// Only a selection of the current object tries to collect.
			map.OnSelectFirst += _isCurrent => _isCurrent && TryCollect();
			map.IsDynamic = true;
			map.FocusOnTap = false;
			map.IsDraggable = false;

			// Claiming drops starts the next job automatically while charges remain.
			jobs.OnDropsClaimed += _data =>
				{
					if (Charges > 0) StartJob();
				};
			OnReady += EntityProducer_OnReady;

			OnCollect += EntityMovingProducer_OnCollect;

			// ChargesMax comes from the "collect_count" value, 20 when unset.
			ChargesMax = FilterValues.GetValue(EntityData, "collect_count", 20);

			// Request is the first component of the first recipe, or null when there is no recipe.
			var recipe = jobs.Settings.RecipeList.First();
			Request = recipe != null ? recipe.Components.First() : null;
		}

		public override void Start()
		{
			base.Start();

			// A saved producer with charges left resumes work on start.
			if (Charges != 0)
				StartJob();

			map.FocusOnTap = IsHungry;
		}

		private void EntityMovingProducer_OnCollect(EntityProducer obj)
		{
			if (Unit != null)
			{
				Unit.StopWalking();
				if (anim != null)
				{
					anim.SetTrigger("Collect");
					anim.SwitchToState("Collect");
				}

				UpdateFocus();
			}
			if (map != null && map.mapObject != null)
			{
				// After collecting the map size shrinks to 1 unit; OnReady sets it to 2.
				map.MapSize = new Vector3(1, 1, 1);
				map.mapObject.ResetCollider();
			}
		}

		private void EntityProducer_OnReady(EntityProducer obj)
		{
			UpdateFocus();
			if (map != null && map.mapObject != null)
			{
				map.MapSize = new Vector3(2, 2, 2);
				map.mapObject.ResetCollider();
			}
		}

		public override void OnBuilt()
		{
			// Building creates the view at once and the camera follows it.
			ViewObjectCreate();
			GameCamera.instance.Follow(ViewObjectTransform);
		}

		protected override void OnViewEnable()
		{
			Unit = map.mapObject.GetComponentInChildren<Unit>();
			Unit.appearance = Unit.appearanceNode.GetComponent<UnitAppearance>();

			if (anim != null)
			{
				anim.SetBool("IsHungry", IsHungry);
				anim.SetBool("IsReady", false);
				anim.SetTrigger("Idle");
			}
			// Movement waits until the player is loaded; the handler removes itself after the
			// first load of this player.
			if (Player.Loaded)
			{
				 StartMove();
			}
			else
				Mimenia.SDK.Player.OnAfterLoaded += Player_OnAfterLoaded;
			
			base.OnViewEnable();
		}
		protected override void OnViewDisable()
		{
			Mimenia.SDK.Player.OnAfterLoaded -= Player_OnAfterLoaded;
			base.OnViewDisable();
		}

		void Player_OnAfterLoaded ( Player _player, bool _firstLoad )
		{
			if (_player != Player)
				return;


			StartMove();

			Mimenia.SDK.Player.OnAfterLoaded -= Player_OnAfterLoaded;
		}

		private void StartMove()
		{
			if (Unit == null) return;
			
			var area = BuyableClickersManager.Instance.GetNearestArea(this);
			// A producer outside its nearest area is moved to a random point inside it.
			if (!area.Contains(ViewObjectPosition))
				ViewObjectPosition = area.GetRandomPoint(true);
			
			// A fed producer wanders the area when idle, and a hungry one stops or shows its idle
			// look.
			if (!IsHungry)
			{
				if (Unit.IsMoving)
					return;
				
				Unit.MoveAroundGlobal(area.center, area.size.xz());
			}
			else
			{
				if (Unit.IsMoving)	
					Unit.StopWalking();
				else
					Unit.appearance.OnStop();
			}
		}

		private void DoStartJob(ItemCraftData _recipe)
		{
			// Charges is refilled before StartJob, so StartJob takes the queue path: with
			// ChargesMax 20 a job is added and Charges becomes 19; the job then ends three seconds
			// from now.
			Charges = ChargesMax;
			StartJob(_recipe);
			jobs.GetCurrentJob().endingTime = Clocks.time + 3;
			
			if (Unit != null)
			{
				Unit.StopWalking();
				if (anim != null)
				{
					anim.ResetTrigger("Idle");
					anim.ResetTrigger("Move");
					anim.SwitchToState("Feed");
				}

				UpdateFocus();
			}
		}

		public override bool StartJob(ItemCraftData _recipe)
		{
			if (jobs.GotJob())
				return false;

			if (_recipe == null)
			{
				Debug.LogError("Recipe not found for " + EntityData.name);
				return false;
			}
		
			// At zero charges the components are paid for; if removing them fails, Payment.Pay
			// runs DoStartJob on success and this call returns false.
			if (Charges == 0)
			{
				if (!Player.Items.RemoveItems(_recipe.Components, null, string.Empty))
				{
					Payment.Pay(_recipe.Components, () =>
						            {
							            DoStartJob(_recipe);
							            AudioController.Play("exp");
						            }, null, null, "Clicker");
					return false;
				} 
				
				AudioController.Play("exp");
				DoStartJob(_recipe);
				return true;
			}
			
			// With charges left a job is queued and one charge is spent.
			jobs.AddJob(_recipe);
			Charges--;
			
			return true;
		}
		public override bool StartJob(ItemData _item)
		{
			var recipe = jobs.Settings.RecipeList.First();
			// An item starts a job only if it is a component of the first recipe.
			if (recipe == null || recipe.Components.Find(_t => _t.Data == _item)==null)
				return false;
			
			return StartJob();
		}
		

		public override JsonObject Serialize()
		{
			var _res = base.Serialize();
			_res["c"] = Charges;
			return _res;
		}
		public override void Deserialize(JsonObject _data)
		{
			base.Deserialize(_data);

			// A missing "c" gives ChargesMax - 1, for example 19 with the default of 20.
			Charges = JSONHelper.Get(_data, "c", ChargesMax-1);
		}
	}
}
