// Stand-in for NGUI's TweenAlpha (uGUI port): tweens the alpha of the object's Graphic (Image,
// Text...) on its CanvasRenderer, leaving the alpha of the Graphic's colour as it was set.
using UnityEngine;
using UnityEngine.UI;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float alpha = from + (to - from) * factor;
        Graphic graphic = GetComponent<Graphic>();
        if (graphic != null)
        {
            graphic.canvasRenderer.SetAlpha(alpha);
        }
    }
}
