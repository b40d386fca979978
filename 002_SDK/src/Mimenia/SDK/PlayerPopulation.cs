using Mimenia.SDK.Entities;

namespace Mimenia.SDK
{
    /// <summary>
    /// The people living in a player's city: the sum of the "population" filter value of its
    /// entities (houses give it).
    /// </summary>
    public class PlayerPopulation
    {
        public const string FilterKey = "population";

        private readonly Player player;

        public PlayerPopulation(Player _player)
        {
            player = _player;
        }

        public int Value
        {
            get
            {
                var total = 0;
                if (player.Entities == null)
                    return total;

                foreach (var entity in player.Entities.GetEntities())
                {
                    if (entity != null && entity.EntityData != null)
                        total += FilterValues.GetValue(entity.EntityData, FilterKey, 0);
                }
                return total;
            }
        }
    }
}
