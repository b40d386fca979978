using System;

namespace Mimenia.SDK
{
    public static class _PlayerExperience
    {
        // Experience still needed to reach _level (-1: the next one); 0 when reached or beyond the level table.
        public static int ExpNeedToLevel(Player _player, int _level = -1)
        {
            var need = DataManager.levelData.GetExpToLevel(_level < 0 ? _player.level + 1 : _level);
            return need < 0 ? 0 : Math.Max(0, need - _player.Items.Experience.Count);
        }
    }
}
