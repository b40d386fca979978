/*
 * One order in the orders list. Set shows the active or inactive look and, for an active order, a
 * ready check mark and the visible rewards. Clicking it selects this order by its list index.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;

public class UIOrderItem : GUIItem, IPointerClickHandler
{
	[SerializeField]
	private GameObject activeFold;
	[SerializeField]
	private GameObject inactiveFold;
	[SerializeField]
	private GameObject checkMark;
    [SerializeField]
    private GUIList rewardList;
    [SerializeField]
	private Animation anim;

    public void Set(QuestInfo quest, string title = "")
    {
        // An order is active once its time is zero or less; a null quest shows the inactive look.
        var isActive = quest != null && quest.time <= 0;
        activeFold.SetActive (isActive);
        inactiveFold.SetActive (!isActive);
		if (isActive)
        {
            checkMark.SetActive(quest.ready);

            rewardList.Clear();
            var i = 0;
            foreach (var reward in quest.rewards)
            {
                if (reward.visibility >= QuestRewardVisibility.Hidden) continue;
                // A separate counter keeps the shown rewards contiguous: rewards that are visible,
                // hidden and visible fill elements 0 and 1.
                var itemPrefab = rewardList.getElement(i++) as ItemPrefab;
                itemPrefab.Init(reward.itemID, reward.itemCount.ToString());
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        UIOrdersInterface.Instance.SelectOrder(index);
    }

    public void SetAnimation(bool active)
	{
		anim.Play(active ? "OrderActive" : "OrderNormal");
	}
}
