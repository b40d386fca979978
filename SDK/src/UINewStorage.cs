/*
 * Shows the player's storage as a window with category tabs above a list of stored entities and
 * items. Opening computes the fill bar and selects category index 2; a tab click or ChangeCategory
 * rebuilds the tabs and the list. FillItems clears the list, then starts two coroutines that fill
 * it: entities take rows from zero with duplicates dropped, and items follow after them.
 * _numberBox is set by Show and reset to -1 on close.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.GUI.Animations;
using Mimenia.SDK.Items;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UINewStorage : WindowBase {

	[SerializeField] Button closeButton, extendButton;
    [SerializeField] GUIList items;
	[SerializeField] GroupLayoutPool tabs;
	[SerializeField] StorageProgressBar progressBar;
	[SerializeField] StorageCategories[] Categories;

	StorageCategories currentCategory;

    /// <summary>
    /// Within this class it is only written: Show sets it and OnClose puts it back to -1.
    /// </summary>
    public static int _numberBox = -1;

    protected override void Awake() {
		closeButton.onClick.AddListener (CloseWindow);
		extendButton.onClick.AddListener (ExtendStorage);
		base.Awake ();
	}

    void CloseWindow(){
        Close();
    }

    void ExtendStorage() {
        Close();
        UIExtendStorageInterface.Show();
    }

    void OnTabClick(int pCatNo)
    {
        // pCatNo indexes Categories directly; it is the index FillTabs handed to that tab, so it
        // stays within bounds.
        currentCategory = Categories[pCatNo];
        FillTabs(pCatNo);
        FillItems();
    }

	public void ChangeCategory(StorageCategories cat = null)
	{
        // With no argument the third category is used; the highlighted tab is index 2 whichever
        // category is passed.
        if(cat != null)
		    currentCategory = cat;
        else
            currentCategory = Categories[2];

        FillTabs(2);
        FillItems();
    }

	void FillTabs(int pTabNo = 2)
    {
        int _count = Categories.Length;
        int _iterator = 0;
        foreach (StorageCategories cat in Categories)
        {
            // Pooled element i is reused as the tab for category i, and each tab gets its own
            // index so OnTabClick can map back to Categories.
            var tab = tabs.getElement (_iterator).GetComponent<TabItem>();
            tab.Init(cat.icon, cat.name, _iterator == pTabNo, _iterator, OnTabClick);
            _iterator++;
            _count--;
        }
    }

	void FillItems()
	{
		items.Clear ();
		// Stops coroutines from an earlier fill so they stop writing rows into the list just
		// cleared.
		StopAllCoroutines ();
		List<EntityData> entities = new List<EntityData> ();
		foreach (var cat in currentCategory.EntityCategory) {
            entities.AddRange(Player.Current.Entities.GetEntitiesInStorage(cat));
		}
		if (entities.Count > 0) {
			StartCoroutine (LoadEntitiesCoroutine (entities));
		}
			
		List<Item> itemsCollection = new List<Item>();
		foreach (var cat in currentCategory.ItemCategory) {
            var cc = Player.Current.Items.GetItemTypesByCategory(cat);
            if (cc != null) { 
                itemsCollection.AddRange(cc);
            }
        }
        if (itemsCollection != null)
        {
            // The item offset is the number of distinct entities, matching the rows
            // LoadEntitiesCoroutine fills; e.g. entities [A, A, B] fill rows 0 and 1, so items
            // start at row 2.
            StartCoroutine(LoadItemCoroutine(itemsCollection, new HashSet<EntityData>(entities).Count));
        }
    }

	public void Refresh()
	{
        FillItems();
		// The bar is recomputed from the total item count against storage Size.
		progressBar.calcProgress (Player.Current.Items.totalCount (), Player.Current.Items.Size);
	}

    /// <summary>
    /// Items follow the _first entity rows. Element _first + i is only filled when the item count
    /// is above zero, so zero-count items leave gaps in the list. The delay shrinks as the list
    /// grows; the whole pass takes about a tenth of AnimationTime.
    /// </summary>
    IEnumerator LoadItemCoroutine(IList<Item> itemsArray, int _first)
    {
        int i = 0;
        while (i < itemsArray.Count)
        {
            Item item = itemsArray[i];
            if (item.Count > 0)
                (items.getElement (_first + i) as ClickableItemPrefab).Init(item.id, item.Count.ToString());
            i++;
            yield return new WaitForSeconds(AnimationTime / (itemsArray.Count * 10f));
        }
    }

    /// <summary>
    /// Keeps the first occurrence of each entity in its original order, then fills row i with
    /// entity i, one row per frame.
    /// </summary>
    IEnumerator LoadEntitiesCoroutine(IList<EntityData> entitiesArray) {
        int i = 0;
		List<EntityData> singleEntities = new List<EntityData> ();
		foreach (var entity in entitiesArray) {
			if(!singleEntities.Contains(entity))
				singleEntities.Add (entity);
		}
		while (i < singleEntities.Count) {
			EntityData entityData = singleEntities [i];
			StorageItem item = items.getElement (i,true) as StorageItem;
			item.Init (entityData);
			i++;
			yield return null;
		}
	}

    public override void OnOpen () {
		progressBar.calcProgress (Player.Current.Items.totalCount (), Player.Current.Items.Size);
		ChangeCategory ();
	}

	public override void OnClose () {
        _numberBox = -1;
        items.Clear ();
    }

	/// <summary>
	/// Box defaults to -1, the same value OnClose restores.
	/// </summary>
	public static void Show(int Box = -1) {
        _numberBox = Box;
        GUIManager.Instance.GetWindow<UINewStorage>().Open();
    }
}
