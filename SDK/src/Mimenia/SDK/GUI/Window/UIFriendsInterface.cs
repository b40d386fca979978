using Mimenia.SDK.SocialPlatforms;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI.Window
{
	/// <summary>
	/// Friends window: how many Facebook friends play, an invite button (a Facebook app request),
	/// or the login button while signed out.
	/// </summary>
	public class UIFriendsInterface : WindowBase
	{
		[SerializeField]
		private Text friendsText;
		[SerializeField]
		private Button inviteButton;
		[SerializeField]
		private Button loginButton;
		[SerializeField]
		private Button closeButton;

		public static void Show()
		{
			GUIManager.Instance.GetWindow<UIFriendsInterface>().Open();
		}

		protected override void Awake()
		{
			base.Awake();
			inviteButton.onClick.AddListener(SocialManager.AppRequest);
			loginButton.onClick.AddListener(() => SocialManager.FacebookLogin(Refresh));
			closeButton.onClick.AddListener(Close);
		}

		public override void OnOpen()
		{
			Refresh();
		}

		private void Refresh()
		{
			var loggedIn = SocialManager.facebookLoggedIn;
			loginButton.gameObject.SetActive(!loggedIn);
			inviteButton.gameObject.SetActive(loggedIn);
			friendsText.text = loggedIn ? SocialManager.friends.Count.ToString() : "0";
		}
	}
}
