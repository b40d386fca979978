using System;
using Mimenia.SDK.Achievements;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// The achievements list: one AchievementLine per achievement of the current player, refreshed
	/// when one becomes ready.
	/// </summary>
	public class UIAchievementInterface : WindowBase
	{
		public PooledScrollPanel achievementsPool;
		[SerializeField]
		private Button closeButton;

		public event Action OnThisClosed;

		private PlayerAchievements achievements;

		protected override void Awake()
		{
			base.Awake();
			closeButton.onClick.AddListener(Close);
		}

		public override void OnOpen()
		{
			achievements = Player.Current.Achievements;
			achievements.OnAchievementReady += Refresh;
			Refresh();
		}

		public override void OnClose()
		{
			achievements.OnAchievementReady -= Refresh;
			achievementsPool.Clear();
			if (OnThisClosed != null)
			{
				OnThisClosed();
			}
		}

		private void Refresh()
		{
			achievementsPool.SetData(achievements.Achivements);
		}

		/// <summary>
		/// The line showing the achievement, or null when it is not shown; _refresh redraws it first.
		/// </summary>
		public AchievementLine GetLine(Achievement _achievement, bool _refresh)
		{
			foreach (var item in achievementsPool.Items)
			{
				if (item.Data == _achievement)
				{
					if (_refresh)
					{
						item.OnShow();
					}
					return item as AchievementLine;
				}
			}
			return null;
		}
	}
}
