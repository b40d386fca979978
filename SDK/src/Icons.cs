using UnityEngine;

/// <summary>
/// Icons of building bonuses (shop descriptions); the sprite is Resources/Icons/&lt;name&gt;.
/// </summary>
public enum Icons
{
    None,
    Coins,
    Exp,
    People
}

public static class IconsHelper
{
    public static Sprite GetSprite(this Icons icon)
    {
        return icon == Icons.None ? null : Resources.Load<Sprite>("Icons/" + icon);
    }
}
