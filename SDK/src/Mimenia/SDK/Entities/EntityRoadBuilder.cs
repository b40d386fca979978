/*
 * Pays for a road, then creates it under the camera's view, shown, draggable and selected.
 */
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    // Road placement: a bought road piece appears where the camera looks, selected and draggable.
    public static class EntityRoadBuilder
    {
        public static void CreateDraggable(EntityData _road)
        {
            Payment.Pay(_road.Price(), () =>
            {
                var cam = GameCamera.instance.transform;
                // Finds where the camera's forward ray meets y = 0. A camera at height 10 with
                // forward.y -0.5 lands 20 units ahead. The cap at -0.01 keeps the result finite
                // for a level camera.
                var ground = cam.position - cam.forward * (cam.position.y / Mathf.Min(cam.forward.y, -0.01f));
                var road = EntityBase.Create(_road, new Vector3(ground.x, 0f, ground.z), null, Player.Current.Entities);
                road.ViewObjectCreate();
                var map = road.GetData<ComponentMapObjectData>();
                map.IsDraggable = true;
                map.OnObjectSelect();
            }, null, null, "road");
        }
    }
}
