/*
 * Saves and restores which areas a player has unlocked. Only areas unlocked beyond their default
 * are written, as indices under "o". Loading first resets every area to its default and then
 * unlocks the saved indices. AreaManager.Apply runs once the owning player has finished loading.
 */
using Mimenia.SDK;
using UnityEngine;

//Контроллер сохранения открытых территорий
public class AreaSavedata : PlayerStored
{
	public const string NameShort = "zn";
	public const string NameFull = "Zones";



	private void Awake()
	{
		Player.OnAfterLoaded += ApplyAreas;
	}

	private void OnDestroy()
	{
		Player.OnAfterLoaded -= ApplyAreas;
	}

	public override void Deserialize(JsonObject _data)
	{
		foreach (var area in AreaManager.instance.Areas)
		{
			area.Set(area.UnlockedByDefault, false);
		}

		JsonArray ids = _data.Get<JsonArray>("o", null);

		if (ids != null)
		{
			for (int i = ids.Count - 1; i >= 0; i--)
			{
				int id = ids[i].Cast(0);
				AreaManager.instance[id].Set(true, false);
			}
		}
	}

	public override JsonObject Serialize()
	{
		JsonArray ids = new JsonArray();

		foreach (var area in AreaManager.instance.Areas)
		{
			if (area.Unlocked && !area.UnlockedByDefault)
			{
				ids.Add(area.Index);
			}
		}
		// Returning null when nothing beyond the defaults is unlocked writes no entry at all.
		if (ids.Count == 0)
		{
			return null;
		}
		JsonObject serialize = new JsonObject();
		serialize["o"] = ids;

		return serialize;
	}

	private void ApplyAreas(Player player, bool isFirstLoad)
	{
		if (player == this.Player)
		{
			AreaManager.instance.Apply();
		}
	}
}
