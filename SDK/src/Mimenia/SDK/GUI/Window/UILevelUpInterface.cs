using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI.Window
{
	/// <summary>
	/// Level-up message with the level just reached.
	/// </summary>
	public class UILevelUpInterface : WindowBase
	{
		[SerializeField]
		private Text levelText;
		[SerializeField]
		private Button okButton;

		protected override void Awake()
		{
			base.Awake();
			okButton.onClick.AddListener(Close);
		}

		public override void OnOpen()
		{
			levelText.text = Player.Current.level.ToString();
		}
	}
}
