/*
 * Dialog window with a title, text, portrait and one button per ButtonInfo. The static Show and
 * ShowQueued methods open it through GUIManager, at once or queued, and then Init fills it.
 * Pressing a button clears the pending close actions, runs its own action and closes the window;
 * actions flagged CallOnClose otherwise run when the window closes another way.
 */
using System;
using Mimenia.SDK.GUI;
using UnityEngine.Events;
using UnityEngine.UI;

using UnityEngine;

public class UIDialog : WindowBase
{
    public Text TitleText;
    public Text DialogText;
    public GroupLayoutPool Buttons;
    public Image NPCPortrait;
    [HideInInspector]
    public Sprite[] ButtonSprites;

    private System.Action onClose;

    /// <summary>
    /// Keeps the portrait already shown.
    /// </summary>
    private void Init(string _title, string _dialog, params ButtonInfo[] _buttons)
    {
        Init(_title, _dialog, NPCPortrait.sprite, _buttons);
    }

    private void Init(string _title, string _dialog, Sprite _npcPortrait, params ButtonInfo[] _buttons)
    {
        TitleText.text = _title;
        DialogText.text = _dialog;
        NPCPortrait.sprite = _npcPortrait;

        Buttons.Clear();
        for (int i = 0; i < _buttons.Length; i++)
        {
            UIDialogButton dialogButton = Buttons.getElement(i, true, true).GetComponent<UIDialogButton>();
            ButtonInfo info = _buttons[i];

            // Deferred into onClose so that closing without a press still runs this action.
            if (info.CallOnClose && info.OnPressed != null)
            {
                onClose += () => { info.OnPressed.Invoke(); };
            }

            dialogButton.Button.onClick.RemoveAllListeners();

            // Runs first, so the Close below finds onClose empty and a pressed CallOnClose action
            // doesn't run twice.
            dialogButton.Button.onClick.AddListener(() =>
            {
                onClose = null;
            });

            if (info.OnPressed != null)
            {
                dialogButton.Button.onClick.AddListener(info.OnPressed);
            }
            
            dialogButton.Button.onClick.AddListener(() => { this.Close(); });

            // Indexed by the enum's value, Default 0, Blue 1 and Red 2, so ButtonSprites needs an
            // entry for each type used.
            dialogButton.Image.sprite = ButtonSprites[(int)info.Type];
            dialogButton.Text.text = info.Text;
        }
    }

    public override void OnClose()
    {
        // Runs the deferred actions, then clears them so the next Init starts with none.
        onClose.Execute();
        onClose = null;
    }

    public static void Show(string _title, string _dialog, params ButtonInfo[] _buttons)
    {
        GUIManager.Instance.OpenWindow<UIDialog>().Init(_title, _dialog, _buttons);
    }

    public static void Show(string _title, string _dialog, Sprite _npcPortrait, params ButtonInfo[] _buttons)
    {
        GUIManager.Instance.OpenWindow<UIDialog>().Init(_title, _dialog, _npcPortrait, _buttons);
    }

    public static void ShowQueued(string _title, string _dialog, params ButtonInfo[] _buttons)
    {
        GUIManager.Instance.OpenWindowQueued<UIDialog>().Init(_title, _dialog, _buttons);
    }

    public static void ShowQueued(string _title, string _dialog, Sprite _npcPortrait, params ButtonInfo[] _buttons)
    {
        GUIManager.Instance.OpenWindowQueued<UIDialog>().Init(_title, _dialog, _npcPortrait, _buttons);
    }

    public enum ButtonType
    {
        Default,
        Blue,
        Red
    }

    public struct ButtonInfo
    {
        public string Text;
        public UnityAction OnPressed;
        public ButtonType Type;
        public bool CallOnClose;


        /// <summary>
        /// By default a button has no action, uses the Default style and doesn't run on close.
        /// </summary>
        public ButtonInfo(string _text, UnityAction _onPressed = null, ButtonType _type = ButtonType.Default, bool _callOnClose = false)
        {
            Text = _text;
            OnPressed = _onPressed;
            Type = _type;
            CallOnClose = _callOnClose;
        }
    }
}
