using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level table (DataManager.levelData). Data file Resources/PlayerExperience.json:
/// {"levels": [0, 20, 60, …]}: levels[i] is the total experience needed to reach level i + 1.
/// </summary>
public class PlayerExperience : ScriptableObject
{
    public List<int> levels = new List<int>();

    /// <summary>
    /// Raised when the current player reaches a new level.
    /// </summary>
    public static event Action LevelUpEvent;

    public static void RaiseLevelUp()
    {
        LevelUpEvent.Execute();
    }

    /// <summary>
    /// Total experience needed to reach the level (level 1 needs 0); -1 beyond the table.
    /// </summary>
    public int GetExpToLevel(int _level)
    {
        if (_level <= 1)
            return 0;
        if (_level > levels.Count)
            return -1;
        return levels[_level - 1];
    }
}
