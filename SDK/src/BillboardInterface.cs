using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Entities;

/// <summary>
/// Dialog for entering a new town name; the OK button gives the city the input field's text and
/// closes the window.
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
        Mimenia.SDK.Player.Current.GetComponent<Mimenia.SDK.CityBillboard>().Rename(inputField.text);
        Statistics.CityRenamed();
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
