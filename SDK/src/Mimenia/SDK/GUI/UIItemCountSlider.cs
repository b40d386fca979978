using System;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// The experience bar of the main screen: experience against the total the next level needs,
	/// animated on each gain; OnAnimationEnd reports the item once the bar has caught up.
	/// </summary>
	public class UIItemCountSlider : UIValueSlider
	{
		public static event Action<Item> OnAnimationEnd;

		private PlayerItems items;

		public void Init()
		{
			if (items != null)
			{
				items.ItemsUpdatedEvent -= ItemsUpdated;
			}
			items = Player.Current.Items;
			items.ItemsUpdatedEvent += ItemsUpdated;
			SetWithoutAnimation(items.Experience.Count, NextLevelTotal());
		}

		private int NextLevelTotal()
		{
			return items.Experience.Count + _PlayerExperience.ExpNeedToLevel(Player.Current);
		}

		private void ItemsUpdated(int _id, int _count)
		{
			if (_id != ItemDatabase.instance.expId)
			{
				return;
			}
			maxValue = NextLevelTotal();
			if (isActiveAndEnabled)
			{
				Value = items.Experience.Count;
			}
			else
			{
				SetWithoutAnimation(items.Experience.Count, maxValue);
				AnimationFinish();
			}
		}

		protected override void AnimationFinish()
		{
			base.AnimationFinish();
			if (OnAnimationEnd != null)
			{
				OnAnimationEnd(new Item(ItemDatabase.instance.expId, cCount));
			}
		}

		private void OnDestroy()
		{
			if (items != null)
			{
				items.ItemsUpdatedEvent -= ItemsUpdated;
			}
		}
	}
}
