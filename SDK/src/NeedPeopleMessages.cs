/*
 * Popup about a lack of people, with one variant for work staff and one for the maximum
 * population. Show closes the shop and asks the main interface to wait at least 0.5 seconds before
 * InitWork or InitMax runs. Each of these opens the shop on a category, opens this window and
 * fills its texts and images. Close handlers are added in OnOpen and removed in OnClose so
 * reopening doesn't stack them.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.GUI.Window;
using UnityEngine;

using UnityEngine.UI;

public class NeedPeopleMessages : WindowBase
{
    private const string MaxPeopleTitleLocale = "maxPeopleLocale";
    private const string MaxPeopleTextLocale = "maxPeopleTextLocale";
    private const string WorkPeopleTitleLocale = "workPeopleLocale";
    private const string WorkPeopleTextLocale = "workPeopleTextLocale";

    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button okButton;

    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text desText;
    [SerializeField]
    private Image peopleImage;
    [SerializeField]
    private Image houseImage;

    /// <summary>
    /// Index 0 is used by InitMax and index 1 by InitWork.
    /// </summary>
    [SerializeField]
    private Sprite[] houseSprite = new Sprite[2];

    public static NeedPeopleMessages Instance { get; set; }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    public void InitWork()
    {
        ShopWindow.Show(EntityCategory.House);
        Open();
        titleText.text = Language.Get(WorkPeopleTitleLocale);
        desText.text = Language.Get(WorkPeopleTextLocale);
        peopleImage.sprite = ShopWindow.GetPriceSprite(SpritesEnum.People);
        houseImage.sprite = houseSprite[1];
    }

    public void InitMax()
    {
        ShopWindow.Show(EntityCategory.Lights);
        Open();
        titleText.text = Language.Get(MaxPeopleTitleLocale);
        desText.text = Language.Get(MaxPeopleTextLocale);
        peopleImage.sprite = ShopWindow.GetPriceSprite(SpritesEnum.MaxPeople);
        houseImage.sprite = houseSprite[0];
    }

    public void Show(bool max)
    {
        // The shop is closed first so the wait in WaitCloseWindows, which polls until no window is
        // open, can end.
        Close<ShopWindow>();

        if (max)
        {
            UIMainInterface.MainInterface.WaitCloseWindows(InitMax, 0.5f);
        }
        else
        {
            UIMainInterface.MainInterface.WaitCloseWindows(InitWork, 0.5f);
        }
    }

    public override void OnOpen()
    {
        okButton.onClick.AddListener(() => { Close(); });
        closeButton.onClick.AddListener(() => { Close(); });

        base.OnOpen();
    }

    public override void OnClose()
    {
        okButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        base.OnClose();
    }
}
