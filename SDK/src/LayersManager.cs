/// <summary>
/// Physics layers of tappable world objects.
/// </summary>
public static class LayersManager
{
    /// <summary>Objects that react to a tap (mobs, entity views).</summary>
    public static int clickableLayer = 8;
    /// <summary>Tap-to-collect clickers.</summary>
    public static int clickerLayer = 9;
}
