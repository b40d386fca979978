/*
 * A countdown panel for a waiting order. Init records the seconds left as max. A coroutine then
 * redraws, once per second, the time left, the elapsed fraction on the slider and the speed-up
 * price, until no time remains.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using Mimenia.SDK.GUI.Hint;

public class UIQuestProgressBar : MonoBehaviour
{
	[SerializeField]
	private Text timeText;
	[SerializeField]
	private Text priceText;
	[SerializeField]
	private MainSlider slider;
    [SerializeField]
    private Button speedUpButton;

    private QuestInfo questInfo;
    private float max;
    private long delta;
    private int myIndex = -1;

    private EntityBoard questManager { get { return UIOrdersInterface.questManager; } }

    public void Init(QuestInfo questInfo, int index)
    {
        this.questInfo = questInfo;
		myIndex = index;
        max = this.questInfo.time - Clocks.time;
        SetProgress(questInfo.time);
        speedUpButton.onClick.RemoveAllListeners();
        speedUpButton.onClick.AddListener(SpeedUp);
        StopCoroutine(UpdateProgress());
		StartCoroutine(UpdateProgress());
    }

    private void SpeedUp()
    {
        // Speeds up the stored quest through the board held by UIOrdersInterface.
        questManager.SpeedUp(questInfo);
    }

    private void SetProgress(long _seconds)
    {
        delta = _seconds - Clocks.time;
        timeText.text = Clocks.SecToTime(delta);
        // The slider shows the elapsed share: with max 100 and 40 seconds left it reads 0.6.
        slider.value = (max - delta) / max;
        if (questInfo != null)
        {
            priceText.text = GamePricing.SpeedUpPrice(QuestType.Order, questInfo.time).ToString();
        }
    }

	private IEnumerator UpdateProgress()
	{
		// Stops after the first tick where no seconds remain.
		while (delta > 0)
		{
			yield return new WaitForSeconds (1f);
            SetProgress(questInfo.time);
		}
	}

    public void SetActive(bool v)
    {
        gameObject.SetActive(v);
    }
}
