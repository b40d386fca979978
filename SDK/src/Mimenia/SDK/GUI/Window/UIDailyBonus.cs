using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI.Window
{
	/// <summary>
	/// Daily bonus: once a calendar day (game clock) the player takes the reward of the streak's
	/// day; missing a day starts the streak again. Saved per player under "daily".
	/// </summary>
	public class UIDailyBonus : WindowBase
	{
		private const long DaySeconds = 24 * 60 * 60;

		public static UIDailyBonus Instance { get; private set; }

		[SerializeField]
		private Item[] rewards;
		[SerializeField]
		private Button collectButton;
		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private Text dayText;
		[SerializeField]
		private ItemPrefab rewardItem;

		private long lastDay = -1;
		private int streak;

		private static long Today
		{
			get { return Clocks.time / DaySeconds; }
		}

		public bool IsCollected
		{
			get { return lastDay == Today; }
		}

		/// <summary>
		/// Streak day of today's reward, from 1; after the last reward the rewards start over.
		/// </summary>
		public int Day
		{
			get { return lastDay == Today - 1 ? streak + 1 : 1; }
		}

		public Item Reward
		{
			get { return rewards.Length > 0 ? rewards[(Day - 1) % rewards.Length] : null; }
		}

		protected override void Awake()
		{
			Instance = this;
			base.Awake();
			collectButton.onClick.AddListener(Collect);
			closeButton.onClick.AddListener(Close);
			PlayerData.SerializationSubscribe<JsonObject>("daily", Serialize, Deserialize);
		}

		protected override bool TryOpen()
		{
			return !IsCollected && Reward != null;
		}

		public override void OnOpen()
		{
			dayText.text = Day.ToString();
			rewardItem.Init(Reward.id, Reward.Count.ToString());
		}

		private void Collect()
		{
			if (IsCollected)
			{
				return;
			}
			var reward = Reward;
			streak = Day;
			lastDay = Today;
			Player.Current.Items.AddItem(reward.id, reward.Count, gameObject);
			Close();
		}

		private JsonObject Serialize(Player _player)
		{
			var json = new JsonObject();
			json["d"] = lastDay;
			json["s"] = streak;
			return json;
		}

		private void Deserialize(Player _player, JsonObject _json)
		{
			lastDay = _json.Get("d", -1L);
			streak = _json.Get("s", 0);
		}
	}
}
