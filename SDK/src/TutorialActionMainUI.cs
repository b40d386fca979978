/*
 * Shows or hides the main UI through the UI event. When hiding, it also closes the storage panel
 * and the Christmas tree indicator windows, then completes.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Rules;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Achievements;

public class TutorialActionMainUI : TutorialAction
{
    public const string Name = "Windows/ShowHideMainUI";

    public bool Show;

    protected override void Begin()
    {
        UIEventManager.needShowMainUI.Execute(Show);

        if(!Show)
        {
            GUIManager.Instance.GetWindow<StoragePanel>().Close();
            GUIManager.Instance.GetWindow<UIChristmasTreeIndicator>().Close();
        }

        Complete();
    }
}
