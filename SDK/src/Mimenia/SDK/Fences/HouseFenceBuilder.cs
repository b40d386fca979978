/*
 * Redraws fences whenever any entity view is shown or hidden. The event only sets a flag, and
 * LateUpdate rebuilds by destroying every piece and ringing each Fenced map object anew. Door
 * choices live in a per-entity map that survives rebuilds, so a tapped door stays put.
 */
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Pathfinding;
using UnityEngine;

namespace Mimenia.SDK.Fences
{
    // Fences every Fenced map object (pieces half a cell outside it), one piece being the door; a tapped piece becomes it.
    public class HouseFenceBuilder : MonoBehaviour
    {
        public static HouseFenceBuilder Instance;

        /// <summary>
        /// Resources path, loaded on every Build.
        /// </summary>
        public string PiecePrefab = "Fences/FencePiece";

        private readonly List<FenceView> pieces = new List<FenceView>();
        // The door's tile index per house entity.
        private readonly Dictionary<EntityBase, int> doors = new Dictionary<EntityBase, int>();
        private bool dirty;

        private void Awake()
        {
            Instance = this;
            EntityBase.OnEntityVisibility += OnEntityVisibility;
        }

        private void OnDestroy()
        {
            EntityBase.OnEntityVisibility -= OnEntityVisibility;
        }

        private void OnEntityVisibility(EntityView _view, bool _visible)
        {
            // Only marks the fences stale, so many visibility changes in one frame cost a single
            // rebuild.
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
                Destroy(piece.gameObject);
            pieces.Clear();

            foreach (var house in MapObject.objectList)
            {
                if (house.ObjectType == MapObject.Type.Fenced)
                    Build(house);
            }
        }

        public void OnClick(FenceView _view)
        {
            var tile = _view.Tile;
            var house = tile.House.View.Entity;
            var door = doors[house];
            // Nothing changes when the tapped piece is already the door or refuses to become one.
            // Otherwise the old door piece turns back into fence.
            if (door == tile.Index || !_view.SetDoor())
                return;

            pieces.Find(p => p.Tile.House == tile.House && p.Tile.Index == door).SetFence();
            doors[house] = tile.Index;
        }

        // Pieces go round from the front-left corner (front: -z); the default door is mid-front.
        private void Build(MapObject _house)
        {
            var bounds = _house.BoundingBox;
            var cell = MapSimple.CellSize;
            // Pieces per side are one more than the cells spanned, and at least 2. With the origin
            // half a cell outside the bounds, this rings the object. A 2×3-cell house gives nx 3
            // and nz 4, so 14 pieces, with the door at index 1 in the front row.
            var nx = Mathf.Max(1, Mathf.RoundToInt(bounds.size.x / cell)) + 1;
            var nz = Mathf.Max(1, Mathf.RoundToInt(bounds.size.z / cell)) + 1;
            var origin = new Vector3(bounds.center.x - nx * cell * 0.5f, 0f, bounds.center.z - nz * cell * 0.5f);

            var places = new List<Vector3>();
            for (var x = 0; x < nx; x++) places.Add(origin + new Vector3(x, 0f, 0f) * cell);
            for (var z = 0; z < nz; z++) places.Add(origin + new Vector3(nx, 0f, z) * cell);
            for (var x = nx; x > 0; x--) places.Add(origin + new Vector3(x, 0f, nz) * cell);
            for (var z = nz; z > 0; z--) places.Add(origin + new Vector3(0f, 0f, z) * cell);

            var house = _house.View.Entity;
            int door;
            if (!doors.TryGetValue(house, out door))
                doors[house] = door = nx / 2;

            var prefab = UnityEngine.Resources.Load<GameObject>(PiecePrefab);
            for (var i = 0; i < places.Count; i++)
            {
                var piece = Instantiate(prefab, transform).GetComponent<FenceView>();
                piece.transform.position = places[i];
                piece.GetComponent<BoxCollider>().size = Vector3.one * cell;
                piece.Tile = new FenceTile { Node = new GraphNode { position = (Int3)places[i] }, House = _house, Index = i };
                piece.Set();
                // A piece that refuses to be the door falls back to fence, while doors still
                // records that index.
                if (i != door || !piece.SetDoor())
                    piece.SetFence();
                pieces.Add(piece);
            }
        }
    }
}
