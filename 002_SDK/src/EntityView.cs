using Mimenia.SDK.Entities;
using UnityEngine;

/// <summary>
/// Sits on the root of an entity's view and links it back to the entity; also hosts the view's
/// coroutines.
/// </summary>
public class EntityView : MonoBehaviour
{
    public EntityBase Entity { get; set; }
}
