/*
 * Adds a TweenColor to its own game object in Awake when the field holds none.
 */
using UnityEngine;

public class PeopleTween : MonoBehaviour
{
    private TweenColor tweenColor;

    void Awake()
    {
        if (!tweenColor)
        {
            tweenColor = gameObject.AddComponent<TweenColor>();
        }
    }

    public void StartTween(Color color)
    {
    }
}
