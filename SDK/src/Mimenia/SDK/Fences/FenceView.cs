/*
 * Puts a fence piece on the map and lets it be tapped, switched between door and fence sprites,
 * and removed. Set registers it with MapSimple at its tile's node position, and OnDestroy
 * unregisters it, so Tile must be assigned before Set is called. Taps are passed to
 * HouseFenceBuilder together with this view.
 */
using UnityEngine;

namespace Mimenia.SDK.Fences {
    public class FenceView : MonoBehaviour, IClickable, IMapObject {
		[SerializeField]
		private Sprite Door;
		[SerializeField]
		private Sprite Fence;

		public FenceTile Tile;

        /// <summary>
        /// One static footprint shared by every fence piece, flat on the vertical axis.
        /// </summary>
        private static Vector3 size = new Vector3(0.5f, 0, 0.5f);
        void IClickable.OnTap()
        {
            OnTap();
        }

        private void OnTap() {
			HouseFenceBuilder.Instance.OnClick(this);
		}

		/// <summary>
		/// Returns false and leaves the sprite unchanged when no door sprite is assigned, so
		/// callers can tell whether the switch happened.
		/// </summary>
		public bool SetDoor() {
			if(Door != null) {
				GetComponentInChildren<SpriteRenderer>().sprite = Door;
				return true;
			}

			return false;
		}

		public void SetFence() {

			if(Fence != null) {
				GetComponentInChildren<SpriteRenderer>().sprite = Fence;
			}
		}

		public void Set() {
			MapSimple.Instance.ObjectPut(this, (Vector3)Tile.Node.position);
        }

		private void OnDestroy()
		{
			MapSimple.Instance.ObjectRemove(this);
		}


        public Vector3 Size
        {
            get
            {
                return FenceView.size;
            }
        }

        public bool IsClickable { get { return true; } }
        public bool IsDynamic { get { return false; } }
        GameObject IMapObject.gameObject { get { return gameObject; } }
        Transform IMapObject.transform { get { return transform; } }
    }
}
