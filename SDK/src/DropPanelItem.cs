/*
 * Shows one drop entry: Init stores the click callback and a count label such as "x3", which is
 * empty for a count of 0 or less, and a click runs the callback and then deactivates the item,
 * whose OnDisable discards the callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DropPanelItem : ItemPrefab, IPointerClickHandler
{
    private Action onClick;

    void OnEnable()
    {
        PlayAnimation(true);
    }

    private void OnDisable()
    {
        onClick = null;
    }

    public void Init(int id, int count, Action click)
    {
        onClick = click;
        Init(id, count > 0 ? "x" + count : string.Empty);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onClick.Execute();
        PlayAnimation(false);
    }

    private void PlayAnimation(bool active)
    {
        gameObject.SetActive(active);
    }
}
