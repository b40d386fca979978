/*
 * Splits a delivery into one task per item, each pointing back to this quest, whose completion is
 * read from the task states.
 */
using System.Collections.Generic;

namespace Mimenia.SDK.Items.Incoming
{
    /// <summary>
    /// A delivery filled slot by slot: each slot's items are got (ready), then loaded (done).
    /// </summary>
    public class OtherQuest
    {
        public readonly List<OtherQuestTask> Tasks = new List<OtherQuestTask>();

        public OtherQuest(IEnumerable<Item> _items)
        {
            foreach (var item in _items)
                Tasks.Add(new OtherQuestTask { Item = item, Quest = this });
        }

        public bool IsComplete
        {
            // With no items there are no tasks, so TrueForAll reports the quest complete at once.
            get { return Tasks.TrueForAll(t => t.State == OtherQuestState.done); }
        }

        public void SetTaskLoad(OtherQuestTask _task)
        {
            // Only an active task advances, so calling this on a ready or done task changes
            // nothing.
            if (_task.State == OtherQuestState.active) _task.State = OtherQuestState.ready;
        }

        public void SetTaskDone(OtherQuestTask _task)
        {
            _task.State = OtherQuestState.done;
        }
    }
}
