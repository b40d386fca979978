/*
 * Runs the settings window. Awake wires, once, the close button, the Facebook login toggle, one
 * button per language, and the sound and music toggles. Each open fills the bundle and device
 * text, wires the forum, help and settings buttons, which OnClose removes again, and syncs every
 * toggle with the current state through Init. A language button marks exactly one language toggle
 * through SwitchLanguage and then switches the game language.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Mimenia.SDK.GUI;

public class UISettingsInterface : WindowBase
{
	[SerializeField]
	private Button closeButton = null;

	[SerializeField]
	private SpriteToggle soundButton = null;

	[SerializeField]
	private SpriteToggle musicButton = null;

	[SerializeField]
	private Button facebookButton = null;

	[SerializeField]
	private Button forumButton = null;

	[SerializeField]
	private Button helpButton = null;

	[SerializeField]
	private Button settingsButton = null;

	/// <summary>
	/// One toggle per language; SwitchLanguage leaves exactly one of them marked.
	/// </summary>
	[SerializeField]
	private LanguageToggleButton rusButton, engButton, esButton, deButton, korButton;

	[SerializeField]
	private LanguageToggleButton frButton, jaButton, chButton, itButton, ptButton, thButton, nlButton;

	[SerializeField]
	private Text infoText = null;

	protected override void Awake()
	{
		base.Awake();
		
		closeButton.onClick.AddListener(Close);

		// Logging out unmarks the toggle at once, while logging in marks it only in the login
		// callback. The window closes immediately in both cases, so the callback may run after it
		// has closed.
		facebookButton.onClick.AddListener(() => {

			var st = facebookButton.GetComponent<SpriteToggle>();

			if (Mimenia.SDK.SocialPlatforms.SocialManager.facebookLoggedIn) {
				Mimenia.SDK.SocialPlatforms.SocialManager.FacebookLogout();
				st.Active = false;
			} else {
				Mimenia.SDK.SocialPlatforms.SocialManager.FacebookLogin(() =>
				{
					st.Active = true;
				});
			}

			Close();
		});

		// Each language button first marks its own toggle from the code passed in, then switches
		// the game language to that code.
		engButton.GetComponent<Button>().onClick.AddListener(() => {

			SwitchLanguage(LanguageCode.EN);
			Language.SwitchLanguage(LanguageCode.EN);
		});

		rusButton.GetComponent<Button>().onClick.AddListener(() => {

			SwitchLanguage(LanguageCode.RU);
			Language.SwitchLanguage(LanguageCode.RU);
		});

        esButton.GetComponent<Button>().onClick.AddListener(() =>
        {

            SwitchLanguage(LanguageCode.ES);
            Language.SwitchLanguage(LanguageCode.ES);
        });

        deButton.GetComponent<Button>().onClick.AddListener(() =>
        {

            SwitchLanguage(LanguageCode.DE);
            Language.SwitchLanguage(LanguageCode.DE);
        });

        korButton.GetComponent<Button>().onClick.AddListener(() =>
        {

            SwitchLanguage(LanguageCode.KO);
            Language.SwitchLanguage(LanguageCode.KO);
        });

        frButton.GetComponent<Button>().onClick.AddListener(() =>
        {

            SwitchLanguage(LanguageCode.FR);
            Language.SwitchLanguage(LanguageCode.FR);
        });

        jaButton.GetComponent<Button>().onClick.AddListener(() =>
        {

            SwitchLanguage(LanguageCode.JA);
            Language.SwitchLanguage(LanguageCode.JA);
        });

        ptButton.GetComponent<Button>().onClick.AddListener(() =>
        {

            SwitchLanguage(LanguageCode.PT);
            Language.SwitchLanguage(LanguageCode.PT);
        });

        chButton.GetComponent<Button>().onClick.AddListener(() =>
        {

            SwitchLanguage(LanguageCode.ZH);
            Language.SwitchLanguage(LanguageCode.ZH);
        });

        itButton.GetComponent<Button>().onClick.AddListener(() =>
        {

            SwitchLanguage(LanguageCode.IT);
            Language.SwitchLanguage(LanguageCode.IT);
        });

        thButton.GetComponent<Button>().onClick.AddListener(() =>
        {

            SwitchLanguage(LanguageCode.TH);
            Language.SwitchLanguage(LanguageCode.TH);
        });

        nlButton.GetComponent<Button>().onClick.AddListener(() =>
        {

            SwitchLanguage(LanguageCode.NL);
            Language.SwitchLanguage(LanguageCode.NL);
        });

        // Each toggle is initialized with its enum name, such as "EN".
        engButton.Init(LanguageCode.EN.ToString());
		rusButton.Init(LanguageCode.RU.ToString());
        esButton.Init(LanguageCode.ES.ToString());
        deButton.Init(LanguageCode.DE.ToString());
        korButton.Init(LanguageCode.KO.ToString());
        frButton.Init(LanguageCode.FR.ToString());
        jaButton.Init(LanguageCode.JA.ToString());
        ptButton.Init(LanguageCode.PT.ToString());
        chButton.Init(LanguageCode.ZH.ToString());
        itButton.Init(LanguageCode.IT.ToString());
        thButton.Init(LanguageCode.TH.ToString());
        nlButton.Init(LanguageCode.NL.ToString());

        // Requests the opposite of the current state, then reads the real state back for the
        // toggle, so the display follows what SoundManager actually holds.
        soundButton.GetComponent<Button>().onClick.AddListener(() => {

			SoundManager.ToggleSound(!SoundManager.sfx);
			soundButton.Active = SoundManager.sfx;
		});

		musicButton.GetComponent<Button>().onClick.AddListener(() => {

			SoundManager.ToggleMusic(!SoundManager.music);
			musicButton.Active = SoundManager.music;
		});
	}

	/// <summary>
	/// Opens the community forum page through NativeTools.OpenURL; wired to the forum button on
	/// each open.
	/// </summary>
	private void Forums()
	{
		Mimenia.SDK.Tools.NativeTools.OpenURL("https://community.example/forum/");
    }

    private void Help()
    {
    }

    private void OpenSettings()
    {
    }

	/// <summary>
	/// Unmarks all toggles, then marks the one for the code. Any code without its own case, for
	/// example one not listed here, falls back to English.
	/// </summary>
	private void SwitchLanguage(LanguageCode code)
	{
		rusButton.SetActive(false);
		engButton.SetActive(false);
        esButton.SetActive(false);
        korButton.SetActive(false);
        deButton.SetActive(false);
        frButton.SetActive(false);
        jaButton.SetActive(false);
        ptButton.SetActive(false);
        chButton.SetActive(false);
        itButton.SetActive(false);
        thButton.SetActive(false);
        nlButton.SetActive(false);

        switch (code)
		{
			case LanguageCode.RU:
				rusButton.SetActive(true);
				break;

			case LanguageCode.EN:
				engButton.SetActive(true);
				break;

            case LanguageCode.DE:
                deButton.SetActive(true);
                break;

            case LanguageCode.KO:
                korButton.SetActive(true);
                break;

            case LanguageCode.FR:
                frButton.SetActive(true);
                break;

            case LanguageCode.JA:
                jaButton.SetActive(true);
                break;

            case LanguageCode.PT:
                ptButton.SetActive(true);
                break;

            case LanguageCode.ZH:
                chButton.SetActive(true);
                break;

            case LanguageCode.IT:
                itButton.SetActive(true);
                break;

            case LanguageCode.ES:
                esButton.SetActive(true);
                break;

            case LanguageCode.TH:
                thButton.SetActive(true);
                break;

            case LanguageCode.NL:
                nlButton.SetActive(true);
                break;

            default:
				engButton.GetComponent<LanguageToggleButton>().SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Syncs the sound, music, language and Facebook toggles with the current state; called at the
	/// end of every OnOpen.
	/// </summary>
	private void Init()
	{
		soundButton.Active = SoundManager.sfx;
		musicButton.Active = SoundManager.music;

		SwitchLanguage(Language.CurrentLanguage);

		facebookButton.GetComponent<SpriteToggle>().Active = Mimenia.SDK.SocialPlatforms.SocialManager.facebookLoggedIn;
	}

	/// <summary>
	/// Finds the window through GUIManager rather than a static instance field.
	/// </summary>
	public static void Show() => GUIManager.Instance.GetWindow<UISettingsInterface>().Open();

	public override void OnOpen()
	{
		// Builds text of the form "identifier v.version (revision) - platform", followed on a new
		// line by the player's IMEI.
		var build = CurrentBundle.identifier + " v." + CurrentBundle.version + " (" + CurrentBundle.revision + ") - " + Mimenia.SDK.Config.BundleManager.platform.ToString() + "\n" + Mimenia.SDK.Player.Current.IMEI;
		
		infoText.text = build;
		
		var facebook = facebookButton.GetComponent<SpriteToggle>();
		facebook.Active = Mimenia.SDK.SocialPlatforms.SocialManager.facebookLoggedIn;

		// These listeners are added on every open and removed in OnClose, so they do not stack
		// across opens, unlike the ones Awake adds once.
		forumButton.onClick.AddListener(Forums);
		helpButton.onClick.AddListener(Help);
		settingsButton.onClick.AddListener(OpenSettings);
		
		Init();
	}

	/// <summary>
	/// Removes only the listeners that OnOpen added; the Awake listeners stay for the window's
	/// lifetime.
	/// </summary>
	public override void OnClose()
	{
		forumButton.onClick.RemoveAllListeners();
		helpButton.onClick.RemoveAllListeners();
		settingsButton.onClick.RemoveAllListeners();
	}
}
