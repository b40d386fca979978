/*
 * Main game HUD. Awake registers the static MainInterface, wires the buttons, subscribes to item,
 * level-up, player and city-name events, and saves two rating-prompt flags with the player data.
 * When a player loads, the buttons that depend on visiting another city are refreshed, and for the
 * current player Init fills the counters and starts the daily bonus or rating flow. It also
 * remembers the object being dragged so ResetObject can put it back, and WaitCloseWindows defers
 * actions until the screen is free.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Analytics;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.GUI.Window;
using Mimenia.SDK.Items;
using Mimenia.SDK.Log;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Entities.BuildingTypes;
using Mimenia.SDK.Fences;


using UnityEngine.UI;

public class UIMainInterface : MonoBehaviour
{
    [SerializeField]
    private UIItemCountSlider expSlider;

    [SerializeField]
    private Button settingsButton;
    [SerializeField]
    private Button shopButton;
    [SerializeField]
    private Button friendsButton;
    [SerializeField]
    private Button freeCrystallButton;
    [SerializeField]
    private Button addCrystalButton;
    [SerializeField]
    private Button addCoinButton;
    [SerializeField]
    private Text crystalCountText;
    [SerializeField]
    private Text coinsCountText;
    [SerializeField]
    private Text itemsCountText;
    [SerializeField]
    private Text newItemsInShopCountText;
    [SerializeField]
    private Text cityNameText;
    [SerializeField]
    private Button renameCityButton;
    [SerializeField]
    private Button fbButton;
    [SerializeField]
    public Button SpecialOfferButton;
    [SerializeField]
    private Text specialOfferTime;


    [SerializeField]
    private Animation hideAnimation;

    /// <summary>
    /// Looks up the parent Canvas on every access; nothing is cached.
    /// </summary>
    public Canvas myCanvas
    {
        get
        {
            return GetComponentInParent<Canvas>();
        }
    }

    /// <summary>
    /// Set in Awake; ShowVote and NeedPeopleMessages reach the HUD through it.
    /// </summary>
    public static UIMainInterface MainInterface = null;

    private EntityBase Storage;

    [HideInInspector]
    public Transform draggedObject;
    [HideInInspector]
    public Vector3 startPosition;


    public MagicButtonAnim goHomeButton;

    /// <summary>
    /// _isVote turns true once the vote window reports back, and _isLevelShow once the level and
    /// experience thresholds in ShowVote pass; both are saved under the vote key.
    /// </summary>
    static bool _isVote;
    static bool _isLevelShow;

    /// <summary>
    /// True while a WaitCloseAllWindows coroutine runs, and ShowVoteInterface does nothing then.
    /// With several running at once, the first to finish clears it.
    /// </summary>
    bool wait = false;

    /// <summary>
    /// Called from OnLoad only when the loaded player is the current one.
    /// </summary>
    private void Init()
    {
        expSlider.Init();

        crystalCountText.text = Player.Current.Items.Gems.Count.ToString();
        coinsCountText.text = Player.Current.Items.Coins.Count.ToString();

        GameCamera.instance.OnDragStart += OnDragStart;

        Storage = Player.Current.Entities.GetEntity("Storage");

        if (Storage == null)
        {
            Debug.LogWarning("Storage is not found");
        }

        SetCountOfNewInShop();

        // The social quest button appears from level 5 until its quest is done.
        ShowFBButton(!UISuperFriendly.QuestDone && Player.Current.level >= 5);
        ShowDaily();

        SpecialOfferButton.onClick.AddListener(Player.Current.SpecialOfferData.ShowOffer);
    }

    /// <summary>
    /// Records the drag start so ResetObject can return the object; builders and roads are never
    /// recorded.
    /// </summary>
    void OnDragStart(Transform obj)
    {
        if (obj == null) { return; }

        EntityView entity = obj.GetComponent<EntityView>();
        if (entity == null)
        {
            return;
        }

        if (entity.Entity as EntityBuilder)
        {
            return;
        }


        if (entity.Entity.EntityData.Category == EntityCategory.Road)
        {
            return;
        }


        draggedObject = obj;
        startPosition = draggedObject.position;

    }

    /// <summary>
    /// Every update refreshes the currency labels; a gain is also a chance to ask for a rating.
    /// </summary>
    private void ItemUpdate(int pId, int pCount)
    {
        crystalCountText.text = Player.Current.Items.Gems.Count.ToString();
        coinsCountText.text = Player.Current.Items.Coins.Count.ToString();
        // A zero or positive count is taken as a gain. Once _isLevelShow is set, item gains no
        // longer lead to ShowVote.
        if (pCount >= 0)
        {
            if (!_isLevelShow)
            {
                ShowVote();
            }
        }
    }

    /// <summary>
    /// Waits one frame. Then, if asked, it moves the dragged object back to its start, reapplies
    /// its navigation area, rebuilds the house fences and deselects it. draggedObject must be set
    /// when setStartPos is true, and it is cleared in every case.
    /// </summary>
    public IEnumerator ResetObject(bool setStartPos = false)
    {
        yield return null;

        if (setStartPos)
        {
            draggedObject.position = startPosition;

            // Matched by name, so every map object sharing the dragged transform's name gets its
            // area reapplied.
            foreach (MapObject obj in MapObject.objectList)
            {
                if (obj.transform.name == draggedObject.name)
                {
                    Map.ApplyNavArea(obj.BoundingBox, obj);
                }
            }
            HouseFenceBuilder.Instance.ReBuild();
            Map.instance.DeselectCurrentMapObject(draggedObject);
        }
        draggedObject = null;
    }

    void PlayerOnOnActiveChanged(Player player)
    {
        SetCountOfNewInShop();
        goHomeButton.SetSprite(player.IsCurrent());
        // Hidden here on every load and player switch; Init or a level up can show it again.
        ShowFBButton(false);
    }

    public void RefreshOfferButton(bool enabled)
    {
        SpecialOfferButton.gameObject.SetActive(enabled);
    }

    public void UpdateOfferTime(long time)
    {
        specialOfferTime.text = Clocks.SecToTimeWithoutLetters(time);
    }

    void OpenSettings()
    {
        UISettingsInterface.Show();
    }

    /// <summary>
    /// While visiting another player's city, the shop button takes the player home instead.
    /// </summary>
    void OpenShop()
    {
        if (!Player.Active.IsCurrent())
        {
            Players.ReturnHome();
        }
        else
        {
            ShopWindow.Show();
        }
    }

    void OpenFriends()
    {
        UIFriendsInterface.Show();
    }

    void BuyDiamonds()
    {
        UIBank.ShowGem("Simple Buy");
    }

    void BuyCoins()
    {
        UIBank.ShowCoin("Simple Buy");
    }

    public void ShowFBButton(bool active)
    {
        // Another player's city always hides the button, whatever active says.
        if (!Player.Active.IsCurrent())
        {
            fbButton.gameObject.SetActive(false);
        }
        else
        {
            fbButton.gameObject.SetActive(active);
        }
    }

    void ShowFbQuest()
    {
        GUIManager.Instance.OpenWindow<UISuperFriendly>();
    }

    void FreeCrystal()
    {
        TapjoyMimenia.ShowOffers();
    }

    void Awake()
    {
        UIEventManager.needShowMainUI += NeedShowMainUi;

        MainInterface = this;

        settingsButton.onClick.AddListener(OpenSettings);
        shopButton.onClick.AddListener(OpenShop);
        friendsButton.onClick.AddListener(OpenFriends);
        fbButton.onClick.AddListener(ShowFbQuest);
        addCrystalButton.onClick.AddListener(BuyDiamonds);
        addCoinButton.onClick.AddListener(BuyCoins);
        freeCrystallButton.onClick.AddListener(FreeCrystal);
        // Stays hidden until RefreshOfferButton turns it on.
        SpecialOfferButton.gameObject.SetActive(false);

        Player.Current.Items.ItemsUpdatedEvent += ItemUpdate;

        PlayerExperience.LevelUpEvent += OpenLevelUpWindow;

        // Each level up is sent to Statistics with the new level.
        PlayerExperience.LevelUpEvent += () => Statistics.TrackEvent("Info", "levelup", string.Empty, "level", Player.Current.level);

        PlayerExperience.LevelUpEvent += delegate
        {
            ShowFBButton(!UISuperFriendly.QuestDone && Player.Current.level >= 5);
        };

        Player.NewBuildingListUpdate += SetCountOfNewInShop;
        Player.OnActiveChanged += PlayerOnOnActiveChanged;
        CityBillboard.OnNameLoad += (newName) =>
        {
            cityNameText.text = newName;
        };
        renameCityButton.onClick.AddListener(BillboardInterface.Show);

        // Saves and loads _isVote and _isLevelShow under this key through Serialize and
        // Deserialize.
        PlayerData.SerializationSubscribe<JsonObject>("vote", Serialize, Deserialize);
    }

    public void Population_OnValuesGlobalChanged()
    {
    }

    void SetCountOfNewInShop()
    {
        // The badge is hidden in another player's city, and also below when there are no new
        // items.
        if (!Player.Active.IsCurrent())
        {
            newItemsInShopCountText.transform.parent.gameObject.SetActive(false);
            return;
        }
        int count = ShopWindow.instance.GetCountOfNew();
        newItemsInShopCountText.transform.parent.gameObject.SetActive(count > 0);
        if (count > 0)
        {
            newItemsInShopCountText.text = count.ToString();
        }
    }

    void OpenLevelUpWindow()
    {
        GUIManager.Instance.OpenWindowQueued<UILevelUpInterface>(false, false, true);
    }

    public void WaitCloseWindows(System.Action action, float waitTime = 0)
    {
        StartCoroutine(WaitCloseAllWindows(action, waitTime));
    }

    /// <summary>
    /// After the optional delay, polls once a frame until no window is open, the tutorial is closed
    /// and the camera has no restriction in the Any mask, then runs the action.
    /// </summary>
    public IEnumerator WaitCloseAllWindows(System.Action action, float waitTime = 0)
    {
        wait = true;
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        while (GUIManager.Instance.AnyWindowsOpened() || UITutorialInterface.IsOpen() || (GameCamera.GetRestrictions() & GameCamera.Restrictions.Any) != 0)
        {
            yield return null;
        }

        wait = false;
        action.Execute();
    }

    void Deserialize(Player _player, JsonObject _jsonObject)
    {

        // A missing key reads as false, so the prompt can appear for a player without saved flags.
        _isVote = _jsonObject.Get("v", false);
        _isLevelShow = _jsonObject.Get("l", false);
    }

    JsonObject Serialize(Player _player)
    {
        JsonObject node = new JsonObject();

        node["v"] = _isVote;
        node["l"] = _isLevelShow;

        return node;
    }

    public void ShowVoteInterface()
    {

        // Skipped while a deferred action waits. Otherwise the vote window is queued after a
        // timeout of 5, and _isVote is set only by its callback.
        if (!wait)
        {
            this.CallTimeout(delegate
            {
                GUIManager.Instance.CallInQueue(() =>
                {
                    UIVoteInterface.Show(() => _isVote = true);
                });

            }, 5);
        }

    }


    public void ShowDaily()
    {
        // Nothing happens up to level 4; from level 5 either the rating flow or the daily bonus
        // window follows.
        if (Player.Current.level <= 4)
        {
            return;
        }

        if (UIDailyBonus.Instance.IsCollected)
        {
            GUIManager.Instance.CallInQueue(ShowVote);
        }
        else
        {
            this.CallTimeout(delegate
            {
                GUIManager.Instance.OpenWindowQueued<UIDailyBonus>();
            }, 2);
        }
    }

    /// <summary>
    /// Example: at level 6 with 20 experience the checks pass and _isLevelShow is set, while at
    /// level 5 or with 19 experience it returns. After that the thresholds are skipped, and nothing
    /// shows once _isVote is true.
    /// </summary>
    public static void ShowVote()
    {
        if (_isVote)
        {
            return;
        }

        if (!_isLevelShow)
        {
            if (Player.Current.level < 6)
            {
                return;
            }

            if (Player.Current.Items.Experience.Count < 20)
            {
                return;
            }
            _isLevelShow = true;
        }

        MainInterface.ShowVoteInterface();
    }

    private void NeedShowMainUi(bool show)
    {
        hideAnimation.Play(show ? "showMain" : "hideMain");
    }

    void OnLoad(Player _player, bool _isFirstLoad)
    {
        PlayerOnOnActiveChanged(_player);
        if (_player.IsCurrent())
        {
            Init();
        }
    }

    void OnEnable()
    {
        // OnLoad is subscribed only while this component is enabled.
        Player.OnLoaded += OnLoad;
    }

    void OnDisable()
    {
        Player.OnLoaded -= OnLoad;
    }
}
