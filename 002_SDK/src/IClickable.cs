/// <summary>
/// A world object that reacts to a tap: GameCamera.Tap calls OnTap on the tapped collider's
/// object (or the nearest parent that has one).
/// </summary>
public interface IClickable
{
    void OnTap();
}
