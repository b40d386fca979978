namespace Mimenia.SDK
{
    // The people of a city: the sum of the "population" filter value of its entities.
    public class PlayerPopulation
    {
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
                foreach (var entity in player.Entities.GetEntities())
                    total += FilterValues.GetValue(entity.EntityData, "population", 0);
                return total;
            }
        }
    }
}
