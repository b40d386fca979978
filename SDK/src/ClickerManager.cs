using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;

// Spawns clicker groups in unlocked areas (pool "clickers"), gives an object's item on a tap, keeps tap limits.
public class ClickerManager : MonoBehaviour
{
    [Serializable]
    public class ClickerGroup
    {
        public int Index;
        // Minutes until a used tap comes back (0: not before a new day or level).
        public float RestoreSpeed = 5f;
        // Taps allowed until they come back (0: no limit).
        public int MaxClicks = 5;
    }

    [Serializable]
    public class ClickerObjectInfo
    {
        public string Prefab = string.Empty;
        public int ItemId;
        public int Count = 1;
        public Sprite Icon;
    }

    [Serializable]
    public class PrefabGroup : ClickerGroup
    {
        // Objects out at once.
        public int Amount = 3;
        public float RespawnDelay = 10f;
        public List<ClickerObjectInfo> Objects = new List<ClickerObjectInfo>();
        // Indices of the areas they appear in (empty: any unlocked).
        public List<int> Areas = new List<int>();
    }

    public static ClickerManager Instance;

    public List<PrefabGroup> temps = new List<PrefabGroup>();

    private readonly List<ClickerObject> spawned = new List<ClickerObject>();
    private SpawnPool pool;

    private void Awake()
    {
        Instance = this;
        pool = PoolManager.Pools.Create("clickers");
        var particles = PoolManager.Pools.Create("particles");
        foreach (var particle in new[] { "Puff", "Confetti" })
            particles.CreatePrefabPool(new PrefabPool(UnityEngine.Resources.Load<GameObject>("Particles/" + particle).transform) { preloadAmount = 0 });
    }

    public T FindGroup<T>(int _index) where T : ClickerGroup
    {
        return temps.Find(g => g.Index == _index) as T;
    }

    // Indices of the groups whose objects give the item.
    public int[] GetProducer(int _itemId)
    {
        return temps.FindAll(g => g.Objects.Find(o => o.ItemId == _itemId) != null).ConvertAll(g => g.Index).ToArray();
    }

    // Takes every object back and fills all groups anew.
    public void Activate()
    {
        foreach (var obj in spawned)
        {
            if (obj != null)
                obj.Despawn();
        }
        spawned.Clear();
        foreach (var group in temps)
            Fill(group);
    }

    public void ActivateAuto(ClickerGroup _group)
    {
        Fill((PrefabGroup)_group);
    }

    // Refused when the group has no taps left or the item does not fit (the storage prompt shows). Else the tap is
    // counted and the object leaves its group (refilled after the group's delay) before the item is given, as the
    // gain's level-up refills every group.
    public bool DoClick(ClickerObject _object)
    {
        var player = Player.Current;
        var gain = new[] { new Item(_object.Info.ItemId, _object.Info.Count) };
        if (TapsLeft(_object.Group) <= 0)
            return false;
        if (!player.Items.CanAddItems(gain, ProcessMethod.OnBubbleClick))
        {
            UIExtendStorageInterface.Show();
            return false;
        }

        player.Clickers.AddClick(_object.Group);
        if (spawned.Remove(_object))
            this.CallTimeout(() => ActivateAuto(_object.Group), _object.Group.RespawnDelay);
        return player.Items.AddItems(gain, _object.gameObject, ProcessMethod.OnBubbleClick, DisplayType.Drop);
    }

    // Shows one of the group's objects, or when the next comes back (then shows it once it appears).
    public IEnumerator ShowAppearTimer(PrefabGroup _group)
    {
        if (_group == null)
            yield break;

        var obj = spawned.Find(o => o.Group == _group);
        if (obj == null)
        {
            var next = Player.Current.Clickers.GetNextTimeAppear(_group);
            var wait = Mathf.Max(0f, next >= 0f ? next - Time.time : _group.RespawnDelay);
            SoaringText.instance.Init(Language.Get("clicker_appear", Clocks.SecToTime((long)wait)));

            var until = Time.time + wait + 60f;
            while (obj == null && Time.time < until)
            {
                yield return null;
                obj = spawned.Find(o => o.Group == _group);
            }
        }
        if (obj != null)
            GameCamera.instance.ShowObject(obj.transform, null, true);
    }

    private static int TapsLeft(ClickerGroup _group)
    {
        return _group.MaxClicks > 0 ? _group.MaxClicks - Player.Current.Clickers.GetClicks(_group) : int.MaxValue;
    }

    private void Fill(PrefabGroup _group)
    {
        // Objects taken back by others no longer count.
        spawned.RemoveAll(o => o == null || !o.gameObject.activeSelf);
        var need = Mathf.Min(_group.Amount, TapsLeft(_group)) - spawned.FindAll(o => o.Group == _group).Count;
        var areas = AreaManager.instance.AreasUnlocked.FindAll(a => _group.Areas.Count == 0 || _group.Areas.Contains(a.Index));
        for (var i = 0; i < need && areas.Count > 0; i++)
            Spawn(_group, new ClickerArea(areas.GetRandom().Bounds));
    }

    private void Spawn(PrefabGroup _group, ClickerArea _area)
    {
        var info = _group.Objects.GetRandom();
        if (info.Icon == null)
            info.Icon = new Item(info.ItemId).Data.icon;

        // A few tries for a point no building stands on or hides from the camera.
        var point = _area.GetRandomPoint(true);
        for (var i = 0; i < 10 && !(MapSimple.Instance.IsFree(point, Vector3.zero) && InView(point)); i++)
            point = _area.GetRandomPoint(true);

        var prefab = UnityEngine.Resources.Load<GameObject>(info.Prefab);
        var obj = pool.Spawn(prefab.transform, point, Quaternion.identity).GetComponent<ClickerObject>();
        spawned.Add(obj);
        obj.Init(_group, info, _area, _area.Bounds);
    }

    // Nothing but the ground along the camera's ray to the point, where a clicker's collider is centred.
    private static bool InView(Vector3 _point)
    {
        var camera = Camera.main;
        var ray = camera.ScreenPointToRay(camera.WorldToScreenPoint(_point));
        return !Array.Exists(Physics.RaycastAll(ray, Vector3.Distance(ray.origin, _point)), h => h.transform.GetComponent<Area>() == null);
    }
}
