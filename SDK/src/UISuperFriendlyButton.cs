/*
 * One quest button: it shows its localized "FB_QUEST_n" label and, while the quest stage is below
 * its FBType, forwards presses as FBType; otherwise it shows the done flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISuperFriendlyButton : MonoBehaviour
{

    public Text buttonText;
    public Image doneFlag;
    public Button button;
    public int FBType;

    public void Init(System.Action<int> onClick)
    {
        buttonText.text = Language.Get("FB_QUEST_" + FBType.ToString());
        button.onClick.RemoveAllListeners();

        if (UISuperFriendly.QuestStage < FBType)
        {
            doneFlag.gameObject.SetActive(false);
            button.onClick.AddListener(() => { onClick(FBType); });
        }
        else
        {
            doneFlag.gameObject.SetActive(true);
        }
    }
}
