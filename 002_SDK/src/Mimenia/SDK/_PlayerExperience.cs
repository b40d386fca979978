using System;

namespace Mimenia.SDK
{
    /// <summary>
    /// Experience look-ups on the level table (DataManager.levelData); experience is the total the
    /// player has gathered (the count of the experience item).
    /// </summary>
    public static class _PlayerExperience
    {
        /// <summary>
        /// Experience still needed to reach _level (-1: the next level); 0 when reached or beyond
        /// the table.
        /// </summary>
        public static int ExpNeedToLevel(Player _player, int _level = -1)
        {
            if (_level < 0)
                _level = _player.level + 1;

            var need = DataManager.levelData != null ? DataManager.levelData.GetExpToLevel(_level) : -1;
            if (need < 0)
                return 0;

            return Math.Max(0, need - _player.Items.Experience.Count);
        }
    }
}
