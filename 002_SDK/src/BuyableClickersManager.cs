using Mimenia.SDK.Entities;
using UnityEngine;

/// <summary>
/// Keeps bought wandering animals (EntityMovingProducer) on the town's open ground: each roams the
/// unlocked area nearest to it.
/// </summary>
public class BuyableClickersManager : MonoBehaviour
{
    public static BuyableClickersManager Instance;

    /// <summary>The box used when there is no unlocked area: this size around the animal.</summary>
    public Vector3 DefaultAreaSize = new Vector3(4f, 0f, 4f);

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>The unlocked area that contains or is nearest to the entity.</summary>
    public ClickerArea GetNearestArea(EntityBase _entity)
    {
        var position = _entity.ViewObjectPosition;
        Area best = null;
        var bestDistance = float.MaxValue;
        if (AreaManager.instance != null)
        {
            foreach (var area in AreaManager.instance.AreasUnlocked)
            {
                var distance = area.Bounds.SqrDistance(new Vector3(position.x, area.Bounds.center.y, position.z));
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = area;
                }
            }
        }
        return best != null
            ? new ClickerArea(best.Bounds, best.Index)
            : new ClickerArea(new Bounds(position, DefaultAreaSize), -1);
    }
}
