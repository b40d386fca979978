using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Road placement: a bought road piece appears where the camera looks and can be dragged into
    /// place.
    /// </summary>
    public static class EntityRoadBuilder
    {
        public static void CreateDraggable(EntityData _road)
        {
            if (_road == null) return;
            var price = _road.Price();
            Payment.EventHandler place = () =>
            {
                var road = EntityBase.Create(_road, GetCameraGroundPoint(), null, Player.Current.Entities);
                if (road == null) return;
                road.ViewObjectCreate();
                var map = road.GetData<ComponentMapObjectData>();
                if (map != null)
                {
                    map.IsDraggable = true;
                    map.OnObjectSelect();
                }
            };
            if (price == null || price.Count <= 0) place();
            else Payment.Pay(price, place, null, null, "road");
        }

        /// <summary>The ground (y = 0) point on the camera's view axis.</summary>
        private static Vector3 GetCameraGroundPoint()
        {
            if (GameCamera.instance == null) return Vector3.zero;
            var trans = GameCamera.instance.transform;
            var forward = trans.forward;
            if (forward.y > -0.01f) return new Vector3(trans.position.x, 0f, trans.position.z);
            return trans.position - forward * (trans.position.y / forward.y);
        }
    }
}
