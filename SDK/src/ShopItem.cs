/*
 * Drives one pooled shop tile. OnShow turns the tile's Data into a ShopItemInfo, and Init then
 * fills in the icon, the name, and either the price or the reason the item cannot be bought,
 * graying the icon when it is not buyable. Dragging a buyable tile right past a quarter of the
 * screen width records lastBought, starts placement through the road builder or the buy
 * confirmation, and closes the shop; shorter drags are damped and then eased back. A static
 * handler on EntityBuilder.OnGlobalConfirm reopens the shop on that entity once it is built, and
 * the static openShop flag, cleared on each drag-out, blocks further reopening after one success.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Mimenia.SDK;
using Mimenia.SDK.Config;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.GUI;

public partial class ShopItem : GUIItem, IPooledScrollPanelItem, IPointerClickHandler, IDragHandler, IEndDragHandler, IBeginDragHandler
{
	/// <summary>
	/// Fraction of the screen width that the pointer x must pass to start a purchase; on a 1080 px
	/// wide screen, x = 300 gives 0.278 &gt; 0.25 and buys.
	/// </summary>
	private const float popTreshold = 0.25f;

	[SerializeField]
	private Image image = null, newBuildingImage = null;
    [SerializeField]
    private Text priceText = null;
    [SerializeField]
    private Image coinImage = null;
    [SerializeField]
    private Text countText = null;
    [SerializeField]
    private Text nameText = null;
    [SerializeField]
    private Text descriptionText = null;
    [SerializeField]
    private Button infoButton = null;
    [SerializeField]
    private Text saledText = null;
    [SerializeField]
    private Image saledImage = null;

    /// <summary>
    /// Taken from infoButton in Awake and marked active whenever Init shows the info button.
    /// </summary>
    SpriteToggle infoButtonToggle;

    /// <summary>
    /// Added to dragger in Awake with stages 0.1, 1.1 and 1 and a duration of 0.2, and replayed on
    /// every enable, so each pooled tile pops in again when reused.
    /// </summary>
    TweenScaleMulti tweener;
	
	[SerializeField]
	private Transform dragger = null;

	/// <summary>
	/// Cached by the Scroller property on first use.
	/// </summary>
	private ScrollRect scroller;
	private bool _active;
	/// <summary>
	/// Set by OnBeginDrag. OnDrag calls OnEndDrag when a purchase starts, which clears this flag,
	/// so the remaining drag events of that gesture, including the real end-drag, are ignored.
	/// </summary>
	private bool IsDragging = false;
    /// <summary>
    /// When non-null, a drag past the threshold calls this instead of buying. ClearAll resets it to
    /// null on every Init.
    /// </summary>
    private System.Action _openTabs;
    
    /// <summary>
    /// Entity of the last tile dragged out to buy. The static built handler compares it with each
    /// confirmed entity to decide whether to reopen the shop.
    /// </summary>
    public static EntityData lastBought = null;

    /// <summary>
    /// Payload stored in a tile through the pooled panel's Data property.
    /// </summary>
    public class InfoBase
    {
        public DatabaseEntry Data;

        public InfoBase()
        {
        }

        public InfoBase(DatabaseEntry _data)
        {
            Data = _data;
        }
    }

    /// <summary>
    /// Light entry that ShopWindow builds for each listed entity; OnShow replaces it with a
    /// ShopItemInfo the first time the tile shows it.
    /// </summary>
    public class Info : InfoBase
    {
        public bool FromStorage;
        public int Count = -1;

        public Info(DatabaseEntry _data) : base(_data)
        {
        }
    }

    /// <summary>
    /// Computes the localized name, the first and last packs, the info-button flag and the buy
    /// check once in its constructor. A later OnShow of the same data reuses these values instead
    /// of recomputing them.
    /// </summary>
    class ShopItemInfo : InfoBase
    {
        /// <summary>
        /// Hides base.Data and reads it back with an as-cast, so it yields null when the stored
        /// entry is not EntityData.
        /// </summary>
        public new  EntityData Data
        {
            get { return base.Data as EntityData; }
            set { base.Data = value; }
        }

        public string Name;
        public EntityBuildData Pack;
        public EntityBuildData FinalPack;
        public bool InfoButtonActive;
        public EntityData.CanBuyInfo Buyable;

        public ShopItemInfo(EntityData _data) : base(_data)
        {
            Name = _data.name.CapitalLocalize();
            // Both packs are looked up with a null Player, so they do not depend on any particular
            // player.
            Pack = _data.GetPack((Player)null);
            FinalPack = _data.GetPackLast((Player)null);
            InfoButtonActive = _data.Category == EntityCategory.Factory || _data.Category == EntityCategory.Farm;
            Buyable = _data.Buyable();
        }
    }

    /// <summary>
    /// Scales for the damped drag below the threshold: x is multiplied by 2 after the power curve,
    /// and y by 0.1.
    /// </summary>
    private static readonly Vector2 dragDelta = new Vector2(2f, 0.1f);

    /// <summary>
    /// The static constructor subscribes once for the whole type, so the built handler works even
    /// when no tile exists.
    /// </summary>
    static ShopItem()
    {
        EntityBuilder.OnGlobalConfirm += EntityBuilder_OnGlobalBuilt;
    }

    /// <summary>
    /// Setting this swaps the icon material, using grayscale when false. OnDrag and OnEndDrag only
    /// let Active tiles be dragged out and eased back.
    /// </summary>
    private bool Active
	{
		get { return _active; }
		set
		{
			_active = value;
			image.material = value ? Materials.Get(MaterialType.UIPostDraw) : Materials.Get(MaterialType.GrayscalePost);
		}
	}

    /// <summary>
    /// Used only for buyable items. It shows the price count, and keeps the coin's current sprite
    /// when the price has no data. It shows the New badge for unseen buildings, and shows a count
    /// like "2/5" (two owned, final pack maxSelfCount 5) only when that maximum is positive.
    /// </summary>
    private void SetItemDescription(ShopItemInfo _info)
    {
        var price = entity.Price();

        coinImage.enabled = priceText.enabled = true;
        priceText.text = price.Count.ToString();
        coinImage.sprite = price.Data != null ? price.Data.icon : coinImage.sprite;

        newBuildingImage.enabled = Player.Current.IsNewBuilding(_info.Data.id);

        var entities = Player.Current.Entities.GetEntities(entity);

        if (_info.FinalPack != null && _info.FinalPack.maxSelfCount > 0)
        {
            countText.text = entities.Count + "/" + _info.FinalPack.maxSelfCount;
            countText.enabled = true;
        }
        else
        {
            countText.enabled = false;
        }
    }

    /// <summary>
    /// Used for items that cannot be bought. If the limit-reached flag is set and the player's
    /// level is at least the last shop pack's level, it hides the info button and shows the sold
    /// label and image. Otherwise it shows a message formatted with a level as {0}.
    /// </summary>
    private void CanNotBuy(ShopItemInfo _info)
    {
        countText.enabled = false;

        var MaxLevel = _info.Data.shopPacks.Last().level;
        if (_info.Buyable.Type.CheckFlag(EntityData.CanBuyResult.FailLimitReached) && MaxLevel <= Player.Current.level)
        {
            infoButton.gameObject.SetActive(false);
            saledText.enabled = true;
            saledText.text = string.Format(EntityData.CanBuyResult.FailLimitReached.ToString().Localize());
            saledImage.enabled = true;
        }
        else
        {
            string level = string.Empty;
            string message = string.Empty;

            // When these flags match, the level is the final pack's and the message is the
            // localized insufficient-level text.
            if (_info.Buyable.Type.CheckFlag(EntityData.CanBuyResult.FailInsufficientLevel | EntityData.CanBuyResult.FailLimitReached))
            {
                level = _info.FinalPack.level.ToString();
                message = EntityData.CanBuyResult.FailInsufficientLevel.ToString().Localize();
            }

            // Otherwise the level is the first pack's, and the Buyable message is split on commas,
            // each key localized and joined with a trailing space; for example "a,b" becomes the
            // localized "a" and "b" separated by spaces.
            if (level == string.Empty)
            {
                level = _info.Data.shopPacks[0].level.ToString();
                message = _info.Buyable.Message;
                string[] messagesBuffer = message.Split(new[] { ',' });
                message = string.Empty;
                foreach (var key in messagesBuffer)
                    message += key.Localize() + " ";
            }

            descriptionText.enabled = true;
            descriptionText.text = string.Format(message, level);
        }
    }

    /// <summary>
    /// Returns the tile to a neutral state before Init decides what to show; needed because pooled
    /// tiles are reused for other entities and would keep old price, badge or sold visuals.
    /// </summary>
    private void ClearAll()
    {
        descriptionText.enabled = false;

        _openTabs = null;

        priceText.enabled = false;
        coinImage.enabled = false;
        newBuildingImage.enabled = false;
        image.material = Materials.Get(MaterialType.UIPostDraw);
        saledImage.enabled = false;
        saledText.enabled = false;
    }

    /// <summary>
    /// Sets entity first, because SetItemDescription and CanNotBuy read it.
    /// </summary>
    private void Init(ShopItemInfo _info)
    {
        entity = _info.Data;

        image.sprite = entity.icon;
        nameText.text = _info.Name;

        ClearAll();

        if (!_info.InfoButtonActive)
        {
            infoButton.gameObject.SetActive(false);
        }
        else
        {
            infoButton.gameObject.SetActive(true);
            // Removing old listeners keeps a reused tile from stacking clicks; the info callback
            // re-runs Init with the same info.
            infoButton.onClick.RemoveAllListeners();
            infoButton.onClick.AddListener(() => ShowInfo(() => Init(_info)));
            infoButtonToggle.Active = true;
        }

        // Only an exact Success, after converting the CanBuyInfo, makes the tile Active and picks
        // the price branch; any other result goes to CanNotBuy.
        var result = _info.Buyable;

        // Если здание доступно для покупки из магазина
        Active = (EntityData.CanBuyResult)result == EntityData.CanBuyResult.Success;

        // Определяем, какое сообщение/описание показывать
        if ((EntityData.CanBuyResult)result == EntityData.CanBuyResult.Success)
        {
            SetItemDescription(_info);
        }
        // Если здание при покупке требует повышения уровня или превышения лимита его реализации
        else
        {
            CanNotBuy(_info);
        }
    }

    /// <summary>
    /// Инициализирует обьект магазина
    /// </summary>
    /// <param name="ent">Обьект который должен работать в магазине</param>
    public void Init(EntityData ent)
	{
		Init(new ShopItemInfo(ent));
	}
    
    /// <summary>
    /// Set by Init from the shown info and used for the price, owned count and purchase.
    /// </summary>
    public EntityData entity { get; protected set; }
    public int ItemId { get; protected set; }

    /// <summary>
    /// Builds the pop-in tween on dragger here so OnEnable can replay it.
    /// </summary>
    void Awake()
    {
        tweener = dragger.gameObject.AddComponent<TweenScaleMulti>();
        tweener.Stages = new[] { Vector3.one * 0.1f, Vector3.one * 1.1f, Vector3.one};
        tweener.duration = 0.2f;
        infoButtonToggle = infoButton.GetComponent<SpriteToggle>();
	}

    /// <summary>
    /// Restarts the pop-in from its first stage on every enable.
    /// </summary>
    void OnEnable()
    {
        tweener.ResetToBeginning();
        tweener.PlayForward();
    }

	/// <summary>
	/// Looked up lazily in the parents; drag events are forwarded to it so the list still scrolls
	/// while a tile is dragged.
	/// </summary>
	private ScrollRect Scroller
	{
		get
		{
			if(scroller == null)
				scroller = GetComponentInParent<ScrollRect>();

			return scroller;
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		IsDragging = true;
		Scroller.OnBeginDrag(eventData);
	}

    Coroutine DragReturnCoroutine;

    bool takeMoney = true;

    /// <summary>
    /// Does nothing when nothing was bought. It clears lastBought when the camera forbids creating.
    /// Otherwise, when a built entity's data equals lastBought, it reopens the shop on it.
    /// lastBought stays set afterwards, and OpenShop's flag stops repeated opens.
    /// </summary>
    static void EntityBuilder_OnGlobalBuilt(EntityBase entityBase, bool built)
    {
        if (lastBought == null)
            return;

        if ((GameCamera.GetRestrictions() & GameCamera.Restrictions.NoCreating) > 0)
        {
            lastBought = null;
            return;
        }

        if (built && lastBought == entityBase.EntityData)
        {
            OpenShop(entityBase.EntityData);
        }
    }
    
    /// <summary>
    /// Moves the tile with the finger and buys once it is pulled far enough right.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
	{
		if (!IsDragging)
            return;

		// Tiles that are not Active, or, when creating is forbidden and CheckUINoChild holds for
		// this object, only scroll the list; && binds tighter than ||, so an inactive tile always
		// just scrolls.
		if (!Active || (GameCamera.GetRestrictions() & GameCamera.Restrictions.NoCreating) > 0 && GameCamera.CheckUINoChild(gameObject))
		{
			Scroller.OnDrag(eventData);
			return;
        }

        // Stops an easing-back coroutine so it does not fight the finger when a drag resumes.
        if(DragReturnCoroutine != null)
        {
            StopCoroutine(DragReturnCoroutine);
            DragReturnCoroutine = null;
        }

        Scroller.OnDrag(eventData);
		// The offset is measured from the press point, so the tile starts where it was touched.
		dragger.localPosition = new Vector2(eventData.position.x - eventData.pressPosition.x, eventData.position.y - eventData.pressPosition.y);

		if ((eventData.position.x / Screen.width) > popTreshold)
		{
            // Open shop
            openShop = false;
			// Ending the drag here stops the scroll drag, clears IsDragging and may start the
			// return; the position is then zeroed at once.
			OnEndDrag(eventData);
			dragger.localPosition = Vector3.zero;

            if (_openTabs != null) { _openTabs(); return; }

            // Recorded before starting the buy so the built handler can match it.
            lastBought = entity;

            // Roads go to the draggable road builder; everything else goes to the buy confirmation
            // with takeMoney, which starts true.
            if (entity.Category == EntityCategory.Road)
                EntityRoadBuilder.CreateDraggable(entity);
            else
                UIConfirmBuyEntity.instance.StartBuy(entity, takeMoney);

            GUIManager.Instance.GetWindow<ShopWindow>().Close();
        }
		else
		{
			// Damps the raw offset: x becomes |x|^0.65 × sign × 2 and y becomes y × 0.1. For
			// example, an offset of (100, 50) becomes about (39.9, 5).
			dragger.localPosition = new Vector3(Mathf.Pow(Mathf.Abs(dragger.localPosition.x), 0.65f) * Mathf.Sign(dragger.localPosition.x) * dragDelta.x, dragger.localPosition.y * dragDelta.y);
		}
	}

    /// <summary>
    /// True after OpenShop has shown the window; blocks further OpenShop calls until the next
    /// drag-out clears it.
    /// </summary>
    static bool openShop = false;

    /// <summary>
    /// Opens the shop on the entity only while its buy check is an exact Success.
    /// </summary>
    public static void OpenShop(EntityData _entity)
    {
        if (openShop == true)
            return;
        
        var result = (EntityData.CanBuyResult)_entity.Buyable();
        
        if (result == EntityData.CanBuyResult.Success)
        {
            openShop = true;
            ShopWindow.Show(_entity);
        }
    }

	/// <summary>
	/// Ignored unless a drag is active, so the manual call from OnDrag and the event system's own
	/// end-drag run it once.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData)
	{
		if (!IsDragging)
            return;

		Scroller.OnEndDrag(eventData);

		IsDragging = false;

		// Выезжает назад
		if (Active && DragReturnCoroutine == null)
		{
			// At most one return coroutine runs at a time, and OnDrag stops it when dragging
			// resumes.
			DragReturnCoroutine = StartCoroutine(DragReturn());
		}
	}

	/// <summary>
	/// Scales the offset by 0.1 each frame until its magnitude is at most 0.1, then snaps to zero.
	/// For example, 40 goes to 4, then 0.4, then 0.04, and snaps after three frames.
	/// </summary>
	private IEnumerator DragReturn()
	{
		while (dragger.localPosition.magnitude > 0.1f)
		{
			dragger.localPosition = dragger.localPosition * 0.1f;
			yield return null;
		}
		dragger.localPosition = Vector3.zero;
	}
    

    public void OnPointerClick(PointerEventData eventData)
	{
        // Hides "New" image if it is visible
        newBuildingImage.enabled = false;
    }


    #region IPooledScrollPanelItem implementation

    /// <summary>
    /// The setter casts to InfoBase, so assigning any other non-null type throws
    /// InvalidCastException; null is accepted and OnShow then ignores it.
    /// </summary>
    public object Data { get { return data; } set { data = (InfoBase) value; } }

    private InfoBase data;

    /// <summary>
    /// An Info is converted once into a ShopItemInfo and stored back, so later shows reuse the
    /// cached values; other data is left unshown.
    /// </summary>
    public void OnShow()
    {
        if (data is ShopItemInfo)
        {
            Init((ShopItemInfo) data);
        }
        else if(data is Info)
        {
            var info = (Info) data;
            data = new ShopItemInfo(info.Data as EntityData);
            Init((ShopItemInfo) data);
        }
    }

    public void OnHide()
    {
        
    }

    /// <summary>
    /// The explicit interface members hand the panel this component's own GameObject and Transform.
    /// </summary>
    GameObject IPooledScrollPanelItem.gameObject
    {
        get { return gameObject; }
    }

    Transform IPooledScrollPanelItem.transform
    {
        get { return transform; }
    }

    #endregion
}
