using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// A stage of a tutorial: its actions run one after another. When Entities is set, the
    /// player's entities of those types become the targets as the stage starts; otherwise the
    /// targets carry over from the stage before.
    /// </summary>
    public class TutorialStage : ScriptableObject
    {
        [Id(typeof(EntityDatabase))]
        public int[] Entities = new int[0];

        public List<TutorialAction> Actions = new List<TutorialAction>();
    }
}
