// A world object that reacts to a tap (GameCamera.Tap).
public interface IClickable
{
    void OnTap();
}
