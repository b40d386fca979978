/// <summary>
/// Icons of shop prices and requirements (ShopWindow.GetPriceSprite).
/// </summary>
public enum SpritesEnum
{
    People,
    MaxPeople
}
