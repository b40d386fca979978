/*
 * Fills a pooled list line from its Achievement each time it is shown, and lets a finished
 * achievement be claimed through the player's achievements, redrawing the line when the claim
 * succeeds.
 */
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK
{
    // One line of the achievements list (Data: the Achievement): title, progress, the take-reward button once done.
    public class AchievementLine : MonoBehaviour, IPooledScrollPanelItem
    {
        public Text nameText;
        public Text progressText;
        public Button takeRewardButton;

        public object Data { get; set; }

        public void OnShow()
        {
            var achievement = (Achievement)Data;
            nameText.text = Language.Get(achievement.name);
            progressText.text = achievement.progress + "/" + achievement.Target;
            takeRewardButton.gameObject.SetActive(achievement.done);
            // Lines are reused for different data, so old listeners are removed first and clicks
            // neither stack nor run twice.
            takeRewardButton.onClick.RemoveAllListeners();
            takeRewardButton.onClick.AddListener(TakeReward);
        }

        public void OnHide()
        {
            takeRewardButton.onClick.RemoveAllListeners();
        }

        private void TakeReward()
        {
            if (Player.Current.Achievements.TakeReward((Achievement)Data))
                OnShow();
        }
    }
}
