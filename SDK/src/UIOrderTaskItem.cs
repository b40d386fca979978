/*
 * A required-item cell for an order: shows owned/required counts coloured by whether enough is
 * owned, and pops in a check mark when it is.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;

public class UIOrderTaskItem : ClickableItemPrefab {

    [SerializeField]
    private TweenScale checkMarkScaleTweener;

    void Awake()
    {
        // Every check-mark tween lasts 0.4 seconds at linear speed.
        checkMarkScaleTweener.duration = 0.4f;
        checkMarkScaleTweener.method = UITweener.Method.Linear;
    }

    public void Set(int index, int id, int availableAmount, int requiredAmount, Sprite icon)
    {
        var completed = availableAmount >= requiredAmount;
        myId = id;
        image.sprite = icon;
        countText.text = string.Format("{0}/{1}", availableAmount, requiredAmount);
        countText.color = completed ? GoodColor : BadColor;
        checkMarkScaleTweener.gameObject.SetActive(completed);

        if (completed)
        {
            // Check marks are staggered by list position: index 2 starts after 0.35 seconds.
            checkMarkScaleTweener.delay = 0.15f + index*0.1f;
            checkMarkScaleTweener.ResetToBeginning();
            checkMarkScaleTweener.PlayForward();
        }
        showHint = true;
    }

}
