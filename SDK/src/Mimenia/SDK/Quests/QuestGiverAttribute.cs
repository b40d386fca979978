using System;
using UnityEngine;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// Marks an int field as a quest giver id of the given quest type (an inspector picker).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class QuestGiverAttribute : PropertyAttribute
    {
        public QuestType Type { get; private set; }

        public QuestGiverAttribute(QuestType _type)
        {
            Type = _type;
        }
    }
}
