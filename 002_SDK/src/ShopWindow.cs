using System;

using UnityEngine;
using UnityEngine.UI;

using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;

[Serializable]
public class ShopSubCategory
{
	public string name;
	public Sprite icon;
    /// <summary>
    /// Entries are ids from EntityDatabase, not array indices.
    /// </summary>
    [Id(typeof(EntityDatabase))]
	public int[] entetys;
}

[Serializable]
public class ShopCategory
{
	[HideInInspector]
	public string name;
	public Sprite icon;

    public EntityCategory[] Category;
    public ShopSubCategory[] SubCategories;
}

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

    /// <summary>
    /// Listeners go on when the item is enabled and come off when it is disabled, so toggling the
    /// item never stacks handlers.
    /// </summary>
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

    /// <summary>
    /// The actions can be replaced at any time; the buttons call whatever was passed last.
    /// </summary>
    public void Init(Sprite Icon, Action nextClick, Action prevClick)
    {
        image.sprite = Icon;
        onClickNext = nextClick;
        onClickPrev = prevClick;
    }

    /// <summary>
    /// The argument is true to show and false to hide, applied to both the item and its mask.
    /// </summary>
    public void ElementsActive(bool hide)
    {
        gameObject.SetActive(hide);
        mask.gameObject.SetActive(hide);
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
