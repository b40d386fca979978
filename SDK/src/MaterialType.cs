/// <summary>
/// The shared materials of Materials.Get.
/// </summary>
public enum MaterialType
{
    Sprite,
    UIPostDraw,
    GrayscalePost,
    Grayscale,
    Ice
}
