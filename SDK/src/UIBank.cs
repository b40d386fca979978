/*
 * Shows the in-game bank with a coin tab and a gem tab, each filling a pooled list with the bank
 * bundles whose page matches the tab. The static ShowCoin and ShowGem calls store a statistics
 * tag, switch tabs through the instance cached in Awake, then open the window and log an event.
 * OnOpen wires the close and tab buttons and OnClose removes them again. The list fills in a
 * coroutine, one element per step, so every tab switch first stops any fill still running.
 */
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Plugins;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBank : WindowBase
{
    private const string coinLocaleKey = "buy_coin";
    private const string gemLocaleKey = "buy_gem";
    private const string goodsLocaleKey = "buy_goods";

    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button coinTabButton;
    [SerializeField]
    private Button gemTabButton;
    [SerializeField]
    private GUIList items;
    [SerializeField]
    private Sprite[] typeSprite;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Sprite[] coinImageSprites;
    [SerializeField]
    private Sprite[] gemImageSprites;
    [SerializeField]
    private Sprite[] badges;

    public static new string statisticTag = string.Empty;
    public static UIBank instance;

    private void LoadItems(string page)
    {
        // Keeps only bundles whose page string equals the tab name, "coins" or "gems", in the
        // list's original order.
        List<virtualGood> bundles = BankBundles.list.FindAll((virtualGood vg) => vg.page.Equals(page));

        // Stops any fill still in progress, so a quick tab switch cannot leave elements from both
        // tabs in the list.
        StopAllCoroutines();
        StartCoroutine(LoadItemCoroutine(bundles));
    }

    private IEnumerator LoadItemCoroutine(List<virtualGood> bundles)
    {
        // The first bundle decides the art set for the whole tab: page is 0 when its id is the
        // player's coin item id, selecting coin sprites and typeSprite[0], and 1 otherwise,
        // selecting gem sprites. The sprite arrays must hold at least as many entries as there are
        // bundles.
        for (int i = 0, page = bundles[i].id == Mimenia.SDK.Player.Current.Items.Coins.id ? 0 : 1; i < bundles.Count; i++)
        {
            var bi = items.getElement(i, true) as BankItem;

            bi.transform.localPosition = bi.transform.localPosition;

            var itemSprite = (page == 0 ? coinImageSprites : gemImageSprites)[i];

            // The badge is chosen by casting the bundle's showBanner value to a byte index into
            // badges.
            bi.Init(i, bundles[i], typeSprite[page], itemSprite, badges[(byte)bundles[i].showBanner],
                bundles[i].price, bundles[i].amount);

            // Splits AnimationTime evenly across the bundles, so the whole list appears over about
            // one AnimationTime, however many bundles there are.
            yield return new WaitForSeconds(AnimationTime / bundles.Count);
        }
        StopAllCoroutines();
    }

    public void ShowCoinItems()
    {
        gemTabButton.GetComponent<Animator>().SetTrigger("Normal");
        coinTabButton.GetComponent<Animator>().SetTrigger("Pressed");
        LoadItems("coins");
        titleText.text = Language.Get(coinLocaleKey);
    }
    public void ShowGemItems()
    {
        gemTabButton.GetComponent<Animator>().SetTrigger("Pressed");
        coinTabButton.GetComponent<Animator>().SetTrigger("Normal");
        LoadItems("gems");
        titleText.text = Language.Get(gemLocaleKey);
    }

    protected override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void OnOpen()
    {
        closeButton.onClick.AddListener(new UnityEngine.Events.UnityAction(() => Close()));
        coinTabButton.onClick.AddListener(ShowCoinItems);
        gemTabButton.onClick.AddListener(ShowGemItems);
    }

    public override void OnClose()
    {
        closeButton.onClick.RemoveAllListeners();
        coinTabButton.onClick.RemoveAllListeners();
        gemTabButton.onClick.RemoveAllListeners();
    }

    public static void ShowGem(string pStatisticTag)
    {
        statisticTag = pStatisticTag;
        // The object is activated before the tab is chosen because Unity cannot start the fill
        // coroutine on an inactive GameObject. This relies on Awake having already set instance.
        instance.gameObject.SetActive(true);
        instance.ShowGemItems();

        Mimenia.SDK.GUI.GUIManager.Instance.GetWindow<UIBank>().Open();
        Statistics.TrackEvent("Monetization", "Bank Open", pStatisticTag);
    }

    public static void ShowCoin(string pStatisticTag)
    {
        statisticTag = pStatisticTag;
        instance.gameObject.SetActive(true);
        instance.ShowCoinItems();

        Mimenia.SDK.GUI.GUIManager.Instance.GetWindow<UIBank>().Open();
        Statistics.TrackEvent("Monetization", "Bank Open", pStatisticTag);
    }
}
