/*
 * Lists a job queue's pending drops as clickable items. Clicking any item collects from a producer
 * entity, or claims all drops for any other entity. It then redraws this panel from the same job
 * data and closes the factory window.
 */
using UnityEngine;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;

public class DropPanel : MonoBehaviour
{
    public GUIList DropItemsList;

    public void Init(ComponentJobQueueData jobData)
    {
        // The list is cleared first, so the redraw after a click shows only the drops that GetDrop
        // still reports.
        DropItemsList.Clear();
        if (jobData.GotDrop())
        {
            var drops = jobData.GetDrop();
            var i = 0;
            foreach (var drop in drops)
            {
                var curDrop = DropItemsList.getElement(i) as DropPanelItem;
                curDrop.Init(drop.ID, drop.Count,
                    () =>
                    {
                        if (jobData.Entity is EntityProducer)
                        {
                            (jobData.Entity as EntityProducer).TryCollect();
                        }
                        else
                        {
                            jobData.ClaimDropAll();
                        }
                        Init(jobData);
                        GUIManager.Instance.GetWindow<UIFactory>().Close();
                    }
                );
                i++;
            }
        }
    }
}
