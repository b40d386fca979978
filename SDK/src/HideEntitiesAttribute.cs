using System;

/// <summary>
/// Keeps an entity class out of the entity-behaviour pickers.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class HideEntitiesAttribute : Attribute
{
}
