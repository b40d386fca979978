using Mimenia.SDK.Entities;
using UnityEngine;

// Sits on the root of an entity's view and links it back to the entity; also hosts the view's coroutines.
public class EntityView : MonoBehaviour
{
    public EntityBase Entity { get; set; }
}
