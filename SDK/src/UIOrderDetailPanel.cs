/*
 * A detail panel for the selected order. Init shows the quest giver's flag, the visible rewards
 * and each required item against the player's stock. Its buttons send, reject or speed up that
 * quest through the board held in UIOrdersInterface.questManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Inventory;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;

public class UIOrderDetailPanel : MonoBehaviour
{
	public Text title;
	public GUIList rewardList;
	public GUIList needList;
	public Button sendButton;
    public Button deleteButton;
	public Image flag;
	public Sprite[] flagSprites;
    private QuestInfo _currentQuest;
    public Text ReturnText;
    public Button SpeedUpButton;
    public Text SpeedUpPriceText;

    private EntityBoard questManager { get { return UIOrdersInterface.questManager; } }
	public void SetActive(bool v)
	{
		gameObject.SetActive(v);
	}

	private void Awake()
	{
		sendButton.onClick.AddListener(Send);
        deleteButton.onClick.AddListener(Delete);
        SpeedUpButton.onClick.AddListener(SpeedUp);
	}

    private void Delete()
    {
        // On success the orders window reloads and selects the rejected quest's index; otherwise a
        // localized notice is shown.
        if (questManager.TryRejectQuest(_currentQuest))
        {
            UIOrdersInterface.Instance.Refresh(_currentQuest);
        }
        else
        {
            SoaringText.instance.Init(Language.Get("questCantSkip"));
        }        
    }

	private void Send()
	{
        // A board that is not available blocks sending and shows a notice instead of trying to
        // complete the quest.
        if (!questManager.IsAvailable)
        {
            SoaringText.instance.Init(Language.Get("flyingship_busy"));
            return;
        }
        questManager.TryCompleteQuest(_currentQuest, gameObject);
	}

	public void Init (QuestInfo currentQuest)
    {
        _currentQuest = currentQuest;
		// questGiver indexes flagSprites and falls back to sprite 0 when out of range; with 3
		// sprites, giver 5 gets sprite 0.
		flag.sprite = currentQuest.questGiver < flagSprites.Length ? flagSprites [(int)currentQuest.questGiver] : flagSprites [0];
		flag.SetNativeSize ();
        rewardList.Clear();
        
        for (var i = 0; i < currentQuest.rewards.Count; i++)
        {
            QuestReward reward = currentQuest.rewards[i];
            // Rewards at Hidden visibility or above are not shown.
            if (reward.visibility >= QuestRewardVisibility.Hidden) continue;
            var itemPrefab = rewardList.getElement(i) as ItemPrefab;
            itemPrefab.Init(reward.itemID, reward.itemCount.ToString());
        }

        needList.Clear();
        for (var i = 0; i < currentQuest.tasks.Count; i++)
        {
            var task = currentQuest.tasks[i];
            var data = DataManager.items[task.itemID];
            var order = needList.getElement(i) as UIOrderTaskItem;
            // Each cell shows the owned amount against the required amount, such as 2 owned of 5
            // needed.
            order.Set(i, task.itemID, Player.Current.Items.ItemCount(task.itemID), task.itemCount, data.icon);
        }

        // New details always start with the send button visible and the speed-up group hidden.
        SetSpeedUpPanelActive(false);
    }

    private void SetSpeedUpPanelActive(bool en)
    {
        // The speed-up button's parent and the send button are shown one at a time, never
        // together.
        SpeedUpButton.transform.parent.gameObject.SetActive(en);
        sendButton.gameObject.SetActive(!en);
    }

    private void SpeedUp()
    {
        questManager.SpeedUp(_currentQuest);
    }
}
