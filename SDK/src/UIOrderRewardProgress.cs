/*
 * A progress bar that sets a slider's width to a fraction of the full width captured in Awake.
 * SetProgress applies the fraction at once, and FillAnimated eases it over about one second.
 */
using UnityEngine;
using System.Collections;

public class UIOrderRewardProgress : MonoBehaviour {

    public RectTransform ProgressSlider;

    private float _currentValue;
    private float fullWidth;
    private float fullHeight;

    void Awake()
    {
        fullWidth = ProgressSlider.rect.width;
        fullHeight = ProgressSlider.rect.height;
    }

    public void SetProgress(float _percentage)
    {
        // Values are clamped to 0..1, so 1.3 fills fully, and 0.5 on a bar 200 wide gives a width
        // of 100.
        _percentage = Mathf.Clamp01(_percentage);
        _currentValue = _percentage;
        ProgressSlider.sizeDelta = new Vector2(_percentage*fullWidth, fullHeight);
    }

    public Coroutine FillAnimated(float _from, float _to)
    {
        return StartCoroutine(RFillAnimated(_from, _to));
    }

	public Coroutine FillAnimated(float _to)
	{
		// Starts from the last value passed to SetProgress.
		return FillAnimated(_currentValue, _to);
	}
    

    IEnumerator RFillAnimated(float _from, float _to)
    {
        float time = 0;
        while( time < 1 )
        {
            SetProgress( Easing.easeOutCubic(_from, _to, time) );
            yield return null;
            time += Time.deltaTime;
        }
        // The last frame can stop short of _to, so the end value is set exactly.
        SetProgress(_to);
    }

}
