using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK
{
    /// <summary>
    /// One achievement in the achievements list: title, progress and, once done, the button that
    /// takes the reward. Data is the Achievement shown.
    /// </summary>
    public class AchievementLine : MonoBehaviour, IPooledScrollPanelItem
    {
        public Text nameText;
        public Text progressText;
        public Button takeRewardButton;

        public object Data { get; set; }

        public Achievement Achievement
        {
            get { return Data as Achievement; }
        }

        public void OnShow()
        {
            var achievement = Achievement;
            if (achievement == null)
                return;

            nameText.text = Language.Get(achievement.name);
            progressText.text = achievement.progress + "/" + achievement.Target;
            takeRewardButton.gameObject.SetActive(achievement.done);
            takeRewardButton.onClick.RemoveAllListeners();
            takeRewardButton.onClick.AddListener(TakeReward);
        }

        public void OnHide()
        {
            takeRewardButton.onClick.RemoveAllListeners();
        }

        private void TakeReward()
        {
            if (Player.Current.Achievements.TakeReward(Achievement))
                OnShow();
        }
    }
}
