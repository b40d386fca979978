using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;

/// <summary>
/// Spawns the tap-to-collect objects (pool "clickers") of every group in the unlocked areas, gives
/// an object's item on a tap and keeps each group's tap limit (ClickerSavedata of the current
/// player). A collected object is replaced after RespawnDelay while taps are left.
/// </summary>
public class ClickerManager : MonoBehaviour
{
    [Serializable]
    public class ClickerGroup
    {
        public int Index;
        /// <summary>Minutes until a used tap comes back; 0: not before a new day or level.</summary>
        public float RestoreSpeed = 5f;
        /// <summary>Taps allowed until they come back; 0: no limit.</summary>
        public int MaxClicks = 5;
    }

    [Serializable]
    public class ClickerObjectInfo
    {
        /// <summary>Resources path of the prefab (a ClickerObject).</summary>
        public string Prefab = string.Empty;
        /// <summary>The item a tap gives; Icon defaults to its icon.</summary>
        public int ItemId;
        public int Count = 1;
        public Sprite Icon;
    }

    [Serializable]
    public class PrefabGroup : ClickerGroup
    {
        /// <summary>How many of the group's objects are out at once.</summary>
        public int Amount = 3;
        public float RespawnDelay = 10f;
        public List<ClickerObjectInfo> Objects = new List<ClickerObjectInfo>();
        /// <summary>Indices of the areas they appear in; empty: any unlocked area.</summary>
        public List<int> Areas = new List<int>();
    }

    public static ClickerManager Instance;

    /// <summary>The groups (templates of what appears).</summary>
    public List<PrefabGroup> temps = new List<PrefabGroup>();

    private readonly List<ClickerObject> spawned = new List<ClickerObject>();
    private SpawnPool pool;

    private void Awake()
    {
        Instance = this;
        if (!PoolManager.Pools.TryGetValue("clickers", out pool))
            pool = PoolManager.Pools.Create("clickers");
        if (!PoolManager.Pools.ContainsKey("particles"))
        {
            var particles = PoolManager.Pools.Create("particles");
            var puff = UnityEngine.Resources.Load<GameObject>("Particles/Puff");
            if (puff != null)
                particles.CreatePrefabPool(new PrefabPool(puff.transform) { preloadAmount = 0 });
        }
        ClickerObject.OnCollect += OnCollected;
    }

    private void OnDestroy()
    {
        ClickerObject.OnCollect -= OnCollected;
        if (Instance == this)
            Instance = null;
    }

    public T FindGroup<T>(int _index) where T : ClickerGroup
    {
        foreach (var group in temps)
        {
            if (group.Index == _index)
                return group as T;
        }
        return null;
    }

    /// <summary>Indices of the groups whose objects give the item.</summary>
    public int[] GetProducer(int _itemId)
    {
        var result = new List<int>();
        foreach (var group in temps)
        {
            if (group.Objects.Find(o => o.ItemId == _itemId) != null)
                result.Add(group.Index);
        }
        return result.ToArray();
    }

    /// <summary>Takes every object back and fills all groups anew.</summary>
    public void Activate()
    {
        foreach (var obj in spawned.ToArray())
        {
            if (obj != null)
                obj.Despawn();
        }
        spawned.Clear();

        foreach (var group in temps)
            Fill(group);
    }

    /// <summary>Tops up one group (after its taps came back).</summary>
    public void ActivateAuto(ClickerGroup _group)
    {
        var group = _group as PrefabGroup;
        if (group != null)
            Fill(group);
    }

    /// <summary>
    /// A tap on obj: refused when its group has no taps left or the item does not fit; otherwise
    /// the item is given and the tap counted.
    /// </summary>
    public bool DoClick(ClickerObject _object)
    {
        var player = Player.Current;
        var group = _object.Group;
        if (player == null || TapsLeft(group, player) <= 0)
            return false;

        var info = _object.Info;
        if (info != null && info.ItemId > 0
            && !player.Items.AddItem(info.ItemId, info.Count, _object.gameObject, ProcessMethod.OnBubbleClick, DisplayType.Drop))
            return false;

        player.Clickers.AddClick(group);
        return true;
    }

    /// <summary>
    /// Points the player at the group: the camera goes to one of its objects; when none is out,
    /// the time until the next comes back is shown and the camera goes to it once it appears.
    /// </summary>
    public IEnumerator ShowAppearTimer(PrefabGroup _group)
    {
        if (_group == null)
            yield break;

        var obj = FindSpawned(_group);
        if (obj == null)
        {
            var next = Player.Current != null ? Player.Current.Clickers.GetNextTimeAppear(_group) : -1f;
            var wait = next >= 0f ? next - Time.time : _group.RespawnDelay;
            if (SoaringText.instance != null)
                SoaringText.instance.Init(Language.Get("clicker_appear", Clocks.SecToTime((long)Mathf.Max(0f, wait))));

            var until = Time.time + Mathf.Max(0f, wait) + 60f;
            while (obj == null && Time.time < until)
            {
                yield return null;
                obj = FindSpawned(_group);
            }
        }

        if (obj != null && GameCamera.instance != null)
            GameCamera.instance.ShowObject(obj.transform, null, true);
    }

    private ClickerObject FindSpawned(PrefabGroup _group)
    {
        return spawned.Find(o => o != null && o.Group == _group);
    }

    private static int TapsLeft(ClickerGroup _group, Player _player)
    {
        return _group.MaxClicks > 0 ? _group.MaxClicks - _player.Clickers.GetClicks(_group) : int.MaxValue;
    }

    private void Fill(PrefabGroup _group)
    {
        var player = Player.Current;
        if (player == null || _group.Objects.Count == 0)
            return;

        // Objects taken back by others (despawned, destroyed) no longer count.
        spawned.RemoveAll(o => o == null || !o.gameObject.activeSelf);
        var alive = spawned.FindAll(o => o.Group == _group).Count;
        var need = Mathf.Min(_group.Amount, TapsLeft(_group, player)) - alive;
        for (var i = 0; i < need; i++)
        {
            if (!Spawn(_group))
                break;
        }
    }

    private bool Spawn(PrefabGroup _group)
    {
        if (AreaManager.instance == null)
            return false;

        var areas = AreaManager.instance.AreasUnlocked.FindAll(a => _group.Areas.Count == 0 || _group.Areas.Contains(a.Index));
        if (areas.Count == 0)
            return false;

        var info = _group.Objects.GetRandom();
        var prefab = UnityEngine.Resources.Load<GameObject>(info.Prefab);
        if (prefab == null || prefab.GetComponent<ClickerObject>() == null)
        {
            UnityEngine.Debug.LogError("Clicker prefab not found: " + info.Prefab);
            return false;
        }
        if (info.Icon == null && info.ItemId > 0)
        {
            var data = new Item(info.ItemId, info.Count).Data;
            if (data != null)
                info.Icon = data.icon;
        }

        var chosen = areas.GetRandom();
        var area = new ClickerArea(chosen.Bounds, chosen.Index);
        // A few tries for a point that no building stands on.
        var point = area.GetRandomPoint(true);
        for (var i = 0; i < 10 && !MapSimple.Instance.IsFree(point, Vector3.zero); i++)
            point = area.GetRandomPoint(true);

        var obj = pool.Spawn(prefab.transform, point, Quaternion.identity).GetComponent<ClickerObject>();
        spawned.Add(obj);
        obj.Init(_group, info, area, area.Bounds);
        return true;
    }

    private void OnCollected(ClickerObject _object)
    {
        if (!spawned.Remove(_object))
            return;

        var group = _object.Group;
        if (group != null)
            this.CallTimeout(() => ActivateAuto(group), group.RespawnDelay);
    }
}
