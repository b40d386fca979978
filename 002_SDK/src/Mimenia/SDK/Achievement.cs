using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;

namespace Mimenia.SDK
{
    /// <summary>
    /// A goal: gather Target of an item. Once reached it is done until its reward is taken.
    /// </summary>
    [Serializable]
    public class Achievement
    {
        /// <summary>
        /// Localisation key of the title.
        /// </summary>
        public string name;

        [Id(typeof(ItemDatabase))]
        public int itemId;
        public int Target = 1;
        public List<Item> Rewards = new List<Item>();

        [NonSerialized]
        public int progress;

        /// <summary>
        /// Reached, reward not taken yet.
        /// </summary>
        [NonSerialized]
        public bool done;

        [NonSerialized]
        public bool rewarded;
    }
}
