using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;

namespace Mimenia.SDK
{
    // A goal: gather Target of an item; then done until its reward is taken.
    [Serializable]
    public class Achievement
    {
        public string name;
        public int itemId;
        public int Target = 1;
        public List<Item> Rewards = new List<Item>();

        [NonSerialized] public int progress;
        [NonSerialized] public bool done;
        [NonSerialized] public bool rewarded;
    }
}
