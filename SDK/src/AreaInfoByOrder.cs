/*
 * Supplies area-unlock requirements in a fixed sequence, whichever area is chosen. Each area
 * unlocked beyond the defaults moves on to the next UnlockInfo. The population need, price and
 * reward all read the same CurrentInfo, so they advance together.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using UnityEngine;

public class AreaInfoByOrder : AreaInfoController
{
	[HideInPlay]
	public int AreasUnlocked;
	public StringLocale PopulationNeedTag = (StringLocale) "population_need";

	public UnlockInfo[] OrderedInfo = new UnlockInfo[1];

	public UnlockInfo CurrentInfo
	{
		// The index is unlocked areas minus default ones: for example, 5 unlocked with 2 by
		// default gives entry 3.
		get { return this.OrderedInfo.GetClamped(AreaManager.instance.AreasUnlocked.Count - AreaManager.instance.UnlockedByDefaultCount); }
	}

	public override string GetAreaUnlockable(Area _area)
	{
		if (this.CurrentInfo == null)
		{
			return null;
		}
		if (Player.Current.Population.Value >= this.CurrentInfo.Population)
		{
			return null;
		}
		// Null means the population need is met; otherwise the text is a localized message
		// carrying the required count.
		return Language.Get(this.PopulationNeedTag.Tag, this.CurrentInfo.Population.ToString());
	}

	public override List<Item> GetAreaPrice(Area _area, List<Item> _customPrice)
	{
		if (this.CurrentInfo == null)
		{
			return new List<Item>();
		}
		return this.CurrentInfo.Price;
	}

	public override List<Item> GetAreaReward(Area _area, List<Item> _customReward)
	{
		if (this.CurrentInfo == null)
		{
			return new List<Item>();
		}
		return this.CurrentInfo.Rewards;
	}

	[Serializable]
	public class UnlockInfo
	{
		public int Population;
		public List<Item> Price = new List<Item>();
		public List<Item> Rewards = new List<Item>();
	}
}
