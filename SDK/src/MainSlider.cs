/*
 * Shows a fraction from 0 to 1 by resizing the Image RectTransform. Its full size is cached from
 * the rect and serialized, Start detects anchor stretching and applies any value set earlier, and
 * SetAnimated drives the value setter from one coroutine at a time.
 */
using UnityEngine;

public class MainSlider : MonoBehaviour
{
    public RectTransform Image;

    bool isInitialized;

    [HideInInspector,SerializeField]
    float width;
    [HideInInspector, SerializeField]
    float height;

    private float fillAmount;

    private bool isStretchedX;
    private bool isStretchedY;

    Coroutine routine;

    void OnValidate()
    {
        width = Image.rect.width;
        height = Image.rect.height;
    }

    void Start()
    {
        if (width <= 0)
        {
            OnValidate();
        }

        isStretchedX = Image.anchorMin.x != Image.anchorMax.x;
        isStretchedY = Image.anchorMin.y != Image.anchorMax.y;

        isInitialized = true;
        value = fillAmount;
    }

    public float value
    {
        set
        {
            fillAmount = Mathf.Clamp01(value);
            if (!isInitialized)
            {
                return;
            }
            // Stretched axes use a size offset from the anchors: width 200 at 0.25 gives -150 when
            // stretched and 50 when not, and a stretched height gets 0 so it follows the anchors.
            Image.sizeDelta = new Vector2(isStretchedX ? width * (fillAmount - 1) : width * fillAmount, isStretchedY ? 0 : height);
        }
    }

    public void SetAnimated(float _value, float _time, EaseFunction _easeFunction = null)
    {
        if (routine != null)
        {
            StopCoroutine(routine);
        }
        routine = StartCoroutine(AnimEnum(_value, _time, _easeFunction ?? Easing.linear));
    }

    System.Collections.IEnumerator AnimEnum(float _value, float _time, EaseFunction _easeFunction)
    {
        float t = 0f;
        float startValue = fillAmount;
        while (t < _time)
        {
            value = _easeFunction.Invoke(startValue, _value, t / _time);
            t += Time.deltaTime;
            yield return null;
        }
        // The last frame of the loop can stop short of the target, so the target is set exactly
        // here.
        value = _value;
        routine = null;
        yield break;
    }
}
