/*
 * Item drop shown as a sprite, picked up by a tap. Create takes an instance of the pool's
 * ItemObject prefab when one exists, or builds a bare GameObject otherwise, and tracks it in
 * Items; Destroy releases it the same way. A tap that the inventory accepts plays the collect
 * effect. Saving stores item data and X/Z position under "iobj", and loading rebuilds the drops.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using Mimenia.SDK;
using Mimenia.SDK.Items;



[RequireComponent(typeof(Billboard))]
public class ItemObject : ClickerObjectBase, IClickable
{

    private Item _item;
    public SpriteRenderer Sprite;
    public bool IsSaved = true;

    public static readonly List<ItemObject> Items = new List<ItemObject>();

    public Item Item
    {
        get { return _item; }
        set
        {
            _item = value;
            ApplyItem();
        }
    }


    void ApplyItem()
    {
        if (Sprite == null)
            return;

        Sprite.sprite = _item != null ? _item.Data.icon : null;
    }


    public void OnTap()
    {
        // Only when the inventory accepts the item is it untracked and collected, so a refused
        // pickup stays in place.
        if (_item != null && Player.Current.Items.AddItem(Item, gameObject, ProcessMethod.OnBubbleClick, DisplayType.Drop))
        {
            Items.Remove(this);
            _item = null;
            OnCollected();
        }
    }


    protected override void Reset()
    {
        base.Reset();

        cldr.size = new Vector3(1f, 1f, 0f);

        Sprite = GetComponentInChildren<SpriteRenderer>();
        if (Sprite == null)
        {
            Sprite = gameObject.AddComponent<SpriteRenderer>();
            Sprite.material = Materials.Get(MaterialType.Sprite);
        }
    }



    /// <summary>
    /// The pool and prefab are looked up on the first Create only; ones added later aren't seen.
    /// </summary>
    private static bool CheckedPrefab = false;
    private static SpawnPool Pool;
    private static ItemObject ClickerPrefab = null;


    public static ItemObject Create(Item _item, Vector3 _position)
    {
        if (!CheckedPrefab)
        {
            CheckedPrefab = true;
            if (PoolManager.Pools.ContainsKey("clickers"))
            {
                Pool = PoolManager.Pools["clickers"];
                if (Pool.prefabs.ContainsKey("ItemObject"))
                {
                    ClickerPrefab = Pool.prefabs["ItemObject"].GetComponent<ItemObject>();
                }
            }
        }

        ItemObject obj;
        if (ClickerPrefab == null)
        {
            obj = new GameObject(_item.name).AddComponent<ItemObject>();
            // Reset is called by hand because Unity runs it only in the editor; it gives the new
            // object its collider and sprite.
            obj.Reset();
        }
        else
        {
            obj = Pool.Spawn(ClickerPrefab.transform).GetComponent<ItemObject>();
        }

        Items.Add(obj);

        obj.Item = _item;
        obj.transform.position = _position;

        return obj;
    }


    public static void Destroy(ItemObject _object)
    {
        // Uses the same prefab check as Create, so each object is released the way it was made.
        if (ClickerPrefab == null)
            Object.Destroy(_object.gameObject);
        else
            Pool.Despawn(_object.transform);

        Items.Remove(_object);
    }


    void OnEnable()
    {
        // Each enable, pool respawns included, replays the spawn pop and blocks taps until it
        // ends.
        OnInit();
    }

    [RuntimeInitializeOnLoadMethod]
    static void InitSave()
    {
        PlayerData.SerializationSubscribe<JsonArray>("iobj", OnSerialize, OnDeserialize);
    }

    static JsonArray OnSerialize(Mimenia.SDK.Player _player)
    {
        if (Items.Count == 0)
            return null;

        var array = new JsonArray(Items.Count);
        foreach (var item in Items)
        {
            // Unsaved drops and empty objects are skipped, so the array can be shorter than Items.
            if (item.Item == null || !item.IsSaved)
                continue;

            array.Add(new JsonObject
            {
                {"i", item.Item.Serialize()},
                {"p", item.transform.position.SerializeXZ()}
            });
        }

        return array;
    }

    static void OnDeserialize(Mimenia.SDK.Player _player, JsonArray _data)
    {
        // Walks backwards because Destroy removes entries from Items.
        for (var i = Items.Count - 1; i >= 0; i--)
        {
            Destroy(Items[i]);
        }

        if (_data == null || !_player.IsCurrent())
            return;

        foreach (JsonObject item in _data)
        {
            Create(
                        new Item(item.Get("i", (JsonObject)null)),
                        item.Get("p", (JsonObject)null).DeserializeAsVector3()
                    );
        }
    }
}
