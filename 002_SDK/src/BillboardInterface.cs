using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Entities;

/// <summary>
/// Dialog for entering a new town name; the OK button only closes the window, and the input field
/// text is not read.
/// </summary>
public class BillboardInterface : WindowBase
{
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button okButton;
    [SerializeField]
    private InputField inputField;

    private void RenameCity()
    {
        Close();
    }

    public override void OnOpen()
    {
        // Listeners are paired with RemoveAllListeners in OnClose so reopening does not stack
        // handlers.
        closeButton.onClick.AddListener(new UnityEngine.Events.UnityAction(() => Close()));
        okButton.onClick.AddListener(RenameCity);
        base.OnOpen();
    }
    public override void OnClose()
    {
        closeButton.onClick.RemoveAllListeners();
        okButton.onClick.RemoveAllListeners();
        base.OnClose();
    }
    internal static void Show()
    {
        Mimenia.SDK.GUI.GUIManager.Instance.GetWindow<BillboardInterface>().Open();
    }
}
