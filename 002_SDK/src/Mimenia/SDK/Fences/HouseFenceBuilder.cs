using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Pathfinding;
using UnityEngine;

namespace Mimenia.SDK.Fences
{
    /// <summary>
    /// Builds a fence (FenceView pieces on the map grid) around every map object of type Fenced,
    /// half a cell outside its footprint, with one piece as the door. Tapping a piece moves the
    /// door there. Rebuilt when a view appears or goes, and after a building was moved.
    /// </summary>
    public class HouseFenceBuilder : MonoBehaviour
    {
        public static HouseFenceBuilder Instance;

        /// <summary>Resources path of the piece prefab (a FenceView).</summary>
        public string PiecePrefab = "Fences/FencePiece";

        private readonly List<FenceView> pieces = new List<FenceView>();
        /// <summary>The door's tile index per house (its entity, or its view without one).</summary>
        private readonly Dictionary<object, int> doors = new Dictionary<object, int>();
        private bool dirty;

        private void Awake()
        {
            Instance = this;
            EntityBase.OnEntityVisibility += OnEntityVisibility;
        }

        private void OnDestroy()
        {
            EntityBase.OnEntityVisibility -= OnEntityVisibility;
            if (Instance == this)
                Instance = null;
        }

        private void OnEntityVisibility(EntityView _view, bool _visible)
        {
            dirty = true;
        }

        private void LateUpdate()
        {
            if (dirty)
                ReBuild();
        }

        public void ReBuild()
        {
            dirty = false;
            foreach (var piece in pieces)
            {
                if (piece != null)
                    Destroy(piece.gameObject);
            }
            pieces.Clear();

            foreach (var house in MapObject.objectList)
            {
                if (house.isActiveAndEnabled && house.ObjectType == MapObject.Type.Fenced)
                    Build(house);
            }
        }

        /// <summary>The tapped piece becomes its house's door (when the piece has a door look).</summary>
        public void OnClick(FenceView _view)
        {
            var tile = _view.Tile;
            if (tile == null || tile.House == null)
                return;

            var key = HouseKey(tile.House);
            int door;
            if (doors.TryGetValue(key, out door) && door == tile.Index)
                return;
            if (!_view.SetDoor())
                return;

            var old = pieces.Find(p => p != null && p != _view && p.Tile.House == tile.House && p.Tile.Index == door);
            if (old != null)
                old.SetFence();
            doors[key] = tile.Index;
        }

        private static object HouseKey(MapObject _house)
        {
            var view = _house.View;
            return view != null && view.Entity != null ? (object)view.Entity : _house;
        }

        /// <summary>
        /// Pieces go round the footprint from the front-left corner (front = -z), counter-clockwise
        /// seen from above; the default door is the middle of the front side.
        /// </summary>
        private void Build(MapObject _house)
        {
            var bounds = _house.BoundingBox;
            var cell = MapSimple.CellSize;
            var nx = Mathf.Max(1, Mathf.RoundToInt(bounds.size.x / cell)) + 1;
            var nz = Mathf.Max(1, Mathf.RoundToInt(bounds.size.z / cell)) + 1;
            var origin = new Vector3(bounds.center.x - nx * cell * 0.5f, 0f, bounds.center.z - nz * cell * 0.5f);

            var places = new List<Vector3>();
            for (var x = 0; x < nx; x++) places.Add(origin + new Vector3(x, 0f, 0f) * cell);
            for (var z = 0; z < nz; z++) places.Add(origin + new Vector3(nx, 0f, z) * cell);
            for (var x = nx; x > 0; x--) places.Add(origin + new Vector3(x, 0f, nz) * cell);
            for (var z = nz; z > 0; z--) places.Add(origin + new Vector3(0f, 0f, z) * cell);

            var key = HouseKey(_house);
            int door;
            if (!doors.TryGetValue(key, out door) || door >= places.Count)
                door = nx / 2;

            for (var i = 0; i < places.Count; i++)
            {
                var piece = CreatePiece();
                piece.transform.position = places[i];
                piece.Tile = new FenceTile { Node = new GraphNode { position = (Int3)places[i] }, House = _house, Index = i };
                piece.Set();
                if (i != door || !piece.SetDoor())
                    piece.SetFence();
                pieces.Add(piece);
            }
            doors[key] = door;
        }

        private FenceView CreatePiece()
        {
            FenceView piece;
            var prefab = UnityEngine.Resources.Load<GameObject>(PiecePrefab);
            if (prefab != null && prefab.GetComponent<FenceView>() != null)
            {
                piece = Instantiate(prefab, transform).GetComponent<FenceView>();
            }
            else
            {
                var go = new GameObject("Fence");
                go.transform.SetParent(transform, false);
                go.AddComponent<SpriteRenderer>();
                piece = go.AddComponent<FenceView>();
            }

            var cldr = piece.GetComponent<BoxCollider>();
            if (cldr == null)
                cldr = piece.gameObject.AddComponent<BoxCollider>();
            cldr.size = new Vector3(MapSimple.CellSize, MapSimple.CellSize, MapSimple.CellSize);
            cldr.center = new Vector3(0f, MapSimple.CellSize * 0.5f, 0f);
            return piece;
        }
    }
}
