/*
 * Instantly finishes every job queued on the stage's entity targets and optionally collects what
 * they produced. Targets without a job queue are skipped.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Entities;

public class TutorialActionJobComplete : TutorialAction
{
    public const string Name = "Entities/JobComplete";
    [Tooltip("Собрать ли полученные предметы сразу после завершения")]
    public bool CollectDrop;

    protected override void Begin()
    {
        foreach (var t in Owner.Targets)
        {
            ComponentJobQueueData jobQueue = t.GetData<ComponentJobQueueData>();

            if (jobQueue == null) continue;

            // Loops until the queue reports no job, so all queued jobs run, not only the current
            // one.
            while (jobQueue.GotJob())
                jobQueue.DoCurrentJob();

            if (CollectDrop)
                jobQueue.ClaimDropAll();
        }

        Complete();
    }
}
