using System.Collections.Generic;
using Mimenia.SDK;
using UnityEngine;

/// <summary>
/// What a feed window shows: recipe tiles, or (Receipes null) one tool tile with HarvestSprite.
/// </summary>
public struct FeedUIResult
{
	public List<ItemCraftData> Receipes;
	public Sprite HarvestSprite;
}
