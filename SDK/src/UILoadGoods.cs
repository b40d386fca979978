/*
 * Show sets a copy of the item, the slot, the mode and the limit before opening the window. The
 * arrows move the count within 1..max, and Refresh reprices the goods through FestivalManager.
 * Load and Unload close the window only when FestivalManager reports success.
 */
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading goods into a festival sell box: pick how many of the item (1 to the held count) at the
/// festival's price and load them; a box already loaded (editing) offers to take its goods back.
/// </summary>
public class UILoadGoods : WindowBase
{
	[SerializeField]
	private Image itemImage;
	[SerializeField]
	private Text countText;
	[SerializeField]
	private Text priceText;
	[SerializeField]
	private Button upButton;
	[SerializeField]
	private Button downButton;
	[SerializeField]
	private Button loadButton;
	[SerializeField]
	private Button unloadButton;
	[SerializeField]
	private Button closeButton;

	private Item item;
	private int slot;
	private bool editing;
	private int max;

	public static void Show(Item _item, int _slot, bool _editing)
	{
		var window = GUIManager.Instance.GetWindow<UILoadGoods>();
		// The copy keeps count changes from ever touching the caller's item.
		window.item = new Item(_item.id, _item.Count);
		window.slot = _slot;
		window.editing = _editing;
		// When editing, the limit is the count already in the box; otherwise it is the player's
		// held count.
		window.max = _editing ? _item.Count : Mimenia.SDK.Player.Current.Items.ItemCount(_item.id);
		// A request of 15 with 10 held gives 10, and the count stays 1 even when max is 0.
		window.item.Count = Mathf.Clamp(_item.Count, 1, Mathf.Max(1, window.max));
		window.Open();
	}

	protected override void Awake()
	{
		base.Awake();
		upButton.onClick.AddListener(() => Change(1));
		downButton.onClick.AddListener(() => Change(-1));
		loadButton.onClick.AddListener(Load);
		unloadButton.onClick.AddListener(Unload);
		closeButton.onClick.AddListener(Close);
	}

	protected override bool TryOpen()
	{
		// Opening fails until Show has set an item.
		return item != null;
	}

	public override void OnOpen()
	{
		itemImage.sprite = item.Data != null ? item.Data.icon : null;
		upButton.gameObject.SetActive(!editing);
		downButton.gameObject.SetActive(!editing);
		loadButton.gameObject.SetActive(!editing);
		// An edited box shows only Unload; the count buttons and Load are hidden.
		unloadButton.gameObject.SetActive(editing);
		Refresh();
	}

	private void Change(int _delta)
	{
		item.Count = Mathf.Clamp(item.Count + _delta, 1, Mathf.Max(1, max));
		Refresh();
	}

	private void Refresh()
	{
		countText.text = item.Count + "/" + max;
		priceText.text = FestivalManager.Instance.GetSellPrice(item).Count.ToString();
	}

	private void Load()
	{
		// Nothing loads when the player holds none (max 0), though the count shows 1.
		if (max > 0 && FestivalManager.Instance.LoadBox(slot, item))
		{
			Close();
		}
	}

	private void Unload()
	{
		if (FestivalManager.Instance.UnloadBox(slot))
		{
			Close();
		}
	}
}
