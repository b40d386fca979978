/*
 * A unit database entry holding an appearance transform and a list of per-level stat sets.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UnitData : DatabaseEntry
{
	public Transform appearance;
	public List <UnitLevelData> levels = new List <UnitLevelData> ();

    /// <summary>
    /// These overrides give fixed answers: no component list, category key none and category ID 0.
    /// SetCategory ignores its argument, so every unit stays in one category.
    /// </summary>
    public override List<ScriptableObject> ComponentList() {
        return null;
    }
    
    public override string GetCategoryKey() {
        return "none";
    }
    
    public override byte GetCategoryID() {
        return 0;
    }

    public override void SetCategory(byte _categoryID) {
		
	}
}

[System.Serializable]
public class UnitLevelData
{
	public List<Stat> stats = new List<Stat>();
}
