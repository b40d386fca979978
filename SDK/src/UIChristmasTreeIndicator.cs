/*
 * Shows how much of the joy item the player holds against the tree's JoyNeeded. On awake it uses
 * the existing visible tree or listens for the first tree that becomes visible, and it listens
 * again after that tree is destroyed. Any change to the joy item count refreshes the slider and
 * opens the window for 5 seconds. The button moves the camera to the tree.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;
using WaitForSeconds = UnityEngine.WaitForSeconds;

public class UIChristmasTreeIndicator : WindowBase
{
    public Button MainButton;
    public ResourceIndicator Indicator;
    public UIValueSlider Slider;

    /// <summary>
    /// Only changes to this item open the window.
    /// </summary>
    [Id(typeof (ItemDatabase))] public int JoyItemId;

    private EntityChristmasTree tree;
    private PlayerItems items;

    protected override void Awake()
    {
        base.Awake();

        items = Player.Current.Items;
        items.ItemsUpdatedEvent += ItemsChanged;

        tree = Player.Current.Entities.GetEntity<EntityChristmasTree>();

        // With no tree shown yet, the indicator waits for the first visible tree.
        if (tree == null || tree.ViewObject == null)
        {
            EntityBase.OnEntityVisibility += FindTree;
        }
        else
        {
            // Handled as if the visibility event had fired.
            FindTree(tree.ViewObject, true);
        }

        MainButton.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (tree != null)
        {
            GameCamera.instance.ShowObject(tree.ViewObjectTransform);
        }
    }

    private void FindTree(EntityView _entityView, bool _isVisible)
    {
        if (!_isVisible) return;
        if (_entityView == null || _entityView.Entity == null)
        {
            Debug.LogError("wtf?");
        }
        tree = _entityView.Entity as EntityChristmasTree;
        if (tree != null)
        {
            UpdateSlider();
            tree.OnRequrementsUpdated += UpdateSlider;
            tree.OnThisEntityDestroy += OnTreeDestroyed;
            // Stops listening once a tree is found.
            EntityBase.OnEntityVisibility -= FindTree;
        }
    }

    private void OnTreeDestroyed(bool _isClearing)
    {
        tree.OnRequrementsUpdated -= UpdateSlider;
        tree.OnThisEntityDestroy -= OnTreeDestroyed;
        tree = null;
        // Resumes waiting for the next visible tree.
        EntityBase.OnEntityVisibility += FindTree;
    }

    private void OnDestroy()
    {
        // Unhooked from the static and player events so they do not call into a destroyed window.
        EntityBase.OnEntityVisibility -= FindTree;
        items.ItemsUpdatedEvent -= ItemsChanged;
        
        if (tree != null)
        {
            tree.OnRequrementsUpdated -= UpdateSlider;
            tree.OnThisEntityDestroy -= OnTreeDestroyed;
        }
    }

    private void UpdateSlider()
    {
        // Value is the owned joy item count; the limit is the tree's JoyNeeded.
        Slider.SetWithoutAnimation(Player.Current.Items.ItemCount(JoyItemId), tree.JoyNeeded);
    }

    private void ItemsChanged(int _pId, int _pCount)
    {
        if (_pId != JoyItemId)
            return;

        if (tree != null) UpdateSlider();
        Open();

        // Clears earlier close timeouts, so repeated changes keep the window open 5 seconds past
        // the last one.
        StopAllCoroutines();
        this.CallTimeout(Close, 5f);
    }
}
