/*
 * Holds units. The indexer searches entries by their id field and returns null when none matches,
 * and every category is Main.
 */
using UnityEngine;

public class UnitDatabase : Database
{
	public UnitData this [int id]
	{
		get
		{
			return entries.Find (e => e.id == id) as UnitData;
		}
	}

	public static UnitDatabase instance
	{
		get
		{
            return DataManager.units;
		}
	}

    public override string GetCategory(byte _index) {
        return "Main";
    }
}
