/*
 * Window asking the player to vote for the app. LoadData opens it and stores a callback that runs
 * the caller's action and then opens the app's store link. The close button and a tutorial window
 * opening both clear that callback before closing, and OnClose drops the callback, the tutorial
 * subscription and the button listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Config;
using System;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Timers;
using Localize;
using Mimenia.SDK.Items;

public class UIVoteInterface : WindowBase {

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button voteButton;

    private event Action onClose;

    public override void OnOpen() {

		// Only the vote button records the vote and opens the store link.
		closeButton.onClick.AddListener(delegate {  onClose = null;  Close(); });
		voteButton.onClick.AddListener(delegate { onClose.Execute(); Close(); });
        // A tutorial window takes precedence: opening one closes this window without voting.
        UITutorialInterface.onTutorialOpen += OnTutorialOpen;
    }

    private void OnTutorialOpen(WindowBase obj) {
        
        onClose = null;
        Close();
    }

    public override void OnClose() {
        // Clearing here keeps a callback from this opening from running on a later one.
        onClose = null;
        UITutorialInterface.onTutorialOpen -= OnTutorialOpen;

        closeButton.onClick.RemoveAllListeners();
        voteButton.onClick.RemoveAllListeners();
    }

    public void LoadData(Action Vote) {
        // The callback is set after Open; only the vote button runs it.
        Open();
		onClose = () => {
            Vote();
			NativeTools.OpenURL(BundleManager.AppLink());
		};
    }

    public static void Show(Action Vote) {
        // Nothing opens while a cutscene is active, and the Vote action is then never called.
        if(!QuestActions.IsCutsceneActive())
            GUIManager.Instance.GetWindow<UIVoteInterface>().LoadData(Vote);
    }
}
