/*
 * Adds a job to the production queues of the stage's entity targets and can finish the queued work
 * at once. Nothing happens unless Job is set.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Entities;

public class TutorialActionJobAdd : TutorialAction
{
    public const string Name = "Entities/JobAdd";

    [Tooltip("Работа, добавляемая на выполнение. Для прикола можно поставить выращивать морковь на лимонном дереве. Можно не указывать.")]
    public ItemData Job;
    [Tooltip("Если true, то работа будет добавлена только производствам без работы и дропа.")]
    public bool FreeOnly = true;
    [Tooltip("Если true, то завершит все выполнеямые работы у сущностей. Совсем все.")]
    public bool InstantFinished = true;

    protected override void Begin()
    {
        if (Job != null)
            foreach (var t in Owner.Targets)
            {
                ComponentJobQueueData jobQueue = t.GetData<ComponentJobQueueData>();

                if (jobQueue == null) continue;

                // Builders are skipped. With FreeOnly, a queue that already has a job or a pending
                // drop is also left alone.
                if (!(t is EntityBuilder) && Job != null
                    && (!FreeOnly || (!jobQueue.GotJob() && !jobQueue.GotDrop())))
                {
                    EntityJob job = jobQueue.AddJob(Job);

                    if (job == null)
                    {
                        // On failure, logs the offending object, the owner and the root, followed
                        // by the names of all the owner's targets for context.
                        string report = "Error adding job for object " + t.name + " at " + Owner + ", " + Root + ". Full list: ";

                        for (int i = 0; i < Owner.Targets.Count; i++)
                        {
                            if (i > 0) report += ", ";

                            report += Owner.Targets[i].name;
                        }

                        Debug.LogError(report);
                    }
                }

                // Applies to every target that has a job queue, including ones that got no new
                // job. Queued work runs until no current job remains.
                if (InstantFinished)
                {
                    while (jobQueue.GetCurrentJob() != null)
                        jobQueue.DoCurrentJob();
                }
            }

        Complete();
    }
}
