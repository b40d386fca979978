/*
 * Serialized ShopCategory and ShopSubCategory entries define the shop's tabs. Each static Show
 * overload sets currentCategory and currentSubCategory on the awakened instance, then Reopen
 * either refills the open window or opens it, and OnOpen fills it. Fill rebuilds the tab row,
 * builds a list of ShopItem.Info for the current tab, and hands it to the pooled scroll panel,
 * whose ShopItem tiles build themselves when shown. ShopSubCategoryItem is the arrow widget whose
 * callbacks step the sub-category index and refill; OnClose clears the items.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;

[Serializable]
public class ShopSubCategory
{
	/// <summary>
	/// Has no role in the shown code.
	/// </summary>
	public string name;
	public Sprite icon;
    /// <summary>
    /// Entity ids that Fill looks up in EntityDatabase; ids with no entry or no shop packs are
    /// skipped.
    /// </summary>
    [Id(typeof(EntityDatabase))]
	public int[] entetys;
}

[Serializable]
public class ShopCategory
{
	/// <summary>
	/// When left empty, Fill labels the tab with the first entry of Category instead.
	/// </summary>
	[HideInInspector]
	public string name;
	public Sprite icon;

    /// <summary>
    /// Entity categories listed on this tab when it has no sub-categories; Show(EntityCategory)
    /// also uses it to pick the tab.
    /// </summary>
    public EntityCategory[] Category;
    public ShopSubCategory[] SubCategories;
}

/// <summary>
/// Paging widget for sub-categories. Listeners are added on enable and removed on disable, so
/// re-enabling does not stack them; Init only swaps the callbacks, so the buttons always call the
/// latest ones.
/// </summary>
public class ShopSubCategoryItem : MonoBehaviour
{
    [SerializeField]
    private Button next;
    [SerializeField]
    private Button prev;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Image mask;

    /// <summary>
    /// Used for next button
    /// </summary>
    private Action onClickNext;

    /// <summary>
    /// Used for prev button
    /// </summary>
    private Action onClickPrev;

    public Button Next => next;

    public Button Prev => prev;

    void OnEnable()
    {
        next.onClick.AddListener(OnClickNext);
        prev.onClick.AddListener(OnClickPrev);
    }

    void OnDisable()
    {
        next.onClick.RemoveAllListeners();
        prev.onClick.RemoveAllListeners();
    }

    public void Init(Sprite Icon, Action nextClick, Action prevClick)
    {
        image.sprite = Icon;
        onClickNext = nextClick;
        onClickPrev = prevClick;
    }

    /// <summary>
    /// The mask is a separate object, so it is toggled along with the widget.
    /// </summary>
    public void ElementsActive(bool active)
    {
        gameObject.SetActive(active);
        mask.gameObject.SetActive(active);
    }

    void OnClickPrev()
    {
        onClickPrev?.Invoke();
    }

    void OnClickNext()
    {
        onClickNext?.Invoke();
    }
}

/// <summary>
/// Building shop: a tab per ShopCategory (its entity categories, or its sub-categories' entity ids
/// paged with the arrows) listing ShopItem tiles, which are dragged out to buy.
/// </summary>
public class ShopWindow : WindowBase
{
    /// <summary>
    /// Set in Awake; every static Show uses it, so the window must have awakened before any of them
    /// is called.
    /// </summary>
    public static ShopWindow instance;

    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private PooledScrollPanel items;
    [SerializeField]
    private GroupLayoutPool tabs;
    [SerializeField]
    private ShopSubCategoryItem subCategory;
    [SerializeField]
    private ShopCategory[] categories;
    /// <summary>
    /// Indexed by SpritesEnum.
    /// </summary>
    [SerializeField]
    private Sprite[] priceSprites;

    /// <summary>
    /// Index into categories; when it is out of range, Fill treats the tab as none and lists
    /// everything on sale. The sub-category index may step outside its range, and Fill wraps it.
    /// </summary>
    private int currentCategory;
    private int currentSubCategory;

    protected override void Awake()
    {
        instance = this;
        base.Awake();
        closeButton.onClick.AddListener(Close);
    }

    public static void Show()
    {
        instance.Open();
    }

    public static void Show(EntityCategory _category)
    {
        // When no tab lists the category, FindIndex gives -1 and Max turns it into the first tab.
        instance.currentCategory = Math.Max(0, Array.FindIndex(instance.categories, c => Array.IndexOf(c.Category, _category) >= 0));
        instance.currentSubCategory = 0;
        instance.Reopen();
    }

    /// <summary>
    /// Opens on the tab (and sub-category) that sells the entity.
    /// </summary>
    public static void Show(EntityData _entity)
    {
        // Takes the first tab that has a sub-category listing the id, or that has no
        // sub-categories but whose filter includes the entity's category. When nothing matches,
        // the indices stay as they were; a sub-category of -1 becomes 0.
        for (int i = 0; i < instance.categories.Length; i++)
        {
            var category = instance.categories[i];
            var sub = Array.FindIndex(category.SubCategories, s => Array.IndexOf(s.entetys, _entity.id) >= 0);
            if (sub >= 0 || (category.SubCategories.Length == 0 && Array.IndexOf(category.Category, _entity.Category) >= 0))
            {
                instance.currentCategory = i;
                instance.currentSubCategory = Math.Max(0, sub);
                break;
            }
        }
        instance.Reopen();
    }

    public static Sprite GetPriceSprite(SpritesEnum _sprite)
    {
        var i = (int)_sprite;
        // Returns null for any index outside priceSprites.
        return i >= 0 && i < instance.priceSprites.Length ? instance.priceSprites[i] : null;
    }

    /// <summary>
    /// Buildings on sale that the player has not looked at yet.
    /// </summary>
    public int GetCountOfNew()
    {
        int count = 0;
        foreach (var entity in OnSale())
        {
            if (Mimenia.SDK.Player.Current.IsNewBuilding(entity.id))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Yields every database entry that is EntityData and has at least one shop pack.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<EntityData> OnSale()
    {
        foreach (var entry in EntityDatabase.instance.entries)
        {
            var entity = entry as EntityData;
            if (entity != null && entity.shopPacks.Count > 0)
            {
                yield return entity;
            }
        }
    }

    /// <summary>
    /// An open window is refilled to apply the new indices; otherwise Open runs, and OnOpen fills
    /// the window.
    /// </summary>
    private void Reopen()
    {
        if (IsOpened)
        {
            Fill();
        }
        else
        {
            Open();
        }
    }

    public override void OnOpen()
    {
        Fill();
    }

    public override void OnClose()
    {
        items.Clear();
    }

    /// <summary>
    /// Switching tabs always starts at the first sub-category.
    /// </summary>
    private void SelectCategory(int _index)
    {
        currentCategory = _index;
        currentSubCategory = 0;
        Fill();
    }

    private void Fill()
    {
        // Tabs are rebuilt on every Fill, so the highlight follows currentCategory, and each tab
        // calls SelectCategory with its index.
        tabs.Clear();
        for (int i = 0; i < categories.Length; i++)
        {
            var category = categories[i];
            var name = string.IsNullOrEmpty(category.name) && category.Category.Length > 0 ? category.Category[0].ToString() : category.name;
            tabs.getElement(i, true, true).GetComponent<TabItem>().Init(category.icon, name, i == currentCategory, i, SelectCategory);
        }

        var list = new System.Collections.Generic.List<ShopItem.Info>();
        var current = currentCategory < categories.Length ? categories[currentCategory] : null;
        if (current != null && current.SubCategories.Length > 0)
        {
            // Wraps one step in either direction; with 3 sub-categories, -1 becomes (−1+3)%3 = 2
            // and 3 becomes 6%3 = 0.
            currentSubCategory = (currentSubCategory + current.SubCategories.Length) % current.SubCategories.Length;
            var sub = current.SubCategories[currentSubCategory];
            foreach (var id in sub.entetys)
            {
                var entity = EntityDatabase.instance[id];
                if (entity != null && entity.shopPacks.Count > 0)
                {
                    list.Add(new ShopItem.Info(entity));
                }
            }
            subCategory.ElementsActive(true);
            // The arrows step the index by one and refill, and the next Fill wraps it.
            subCategory.Init(sub.icon, () => { currentSubCategory++; Fill(); }, () => { currentSubCategory--; Fill(); });
        }
        else
        {
            // Without sub-categories the tab lists everything on sale filtered by its categories,
            // or everything when there is no current tab.
            foreach (var entity in OnSale())
            {
                if (current == null || Array.IndexOf(current.Category, entity.Category) >= 0)
                {
                    list.Add(new ShopItem.Info(entity));
                }
            }
            subCategory.ElementsActive(false);
        }
        // The panel passes each Info to a pooled ShopItem, which converts it into a tile on show.
        items.SetData(list);
    }
}
