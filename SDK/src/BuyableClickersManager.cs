using Mimenia.SDK.Entities;
using UnityEngine;

// Keeps bought wandering animals on open ground: each roams the unlocked area nearest to it.
public class BuyableClickersManager : MonoBehaviour
{
    public static BuyableClickersManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    public ClickerArea GetNearestArea(EntityBase _entity)
    {
        var position = _entity.ViewObjectPosition;
        Area best = null;
        var bestDistance = float.MaxValue;
        foreach (var area in AreaManager.instance.AreasUnlocked)
        {
            var distance = area.Bounds.SqrDistance(position.SetY(area.Bounds.center.y));
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = area;
            }
        }
        // With no unlocked area it stays near where it is.
        return new ClickerArea(best != null ? best.Bounds : new Bounds(position, new Vector3(4f, 0f, 4f)));
    }
}
