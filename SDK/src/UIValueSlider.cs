/*
 * Animates a displayed integer toward a target and shows it as slider fill plus text. Setting
 * Value restarts a coroutine that waits a frame and an optional timeout, then steps linearly from
 * the current count to the target. Each step goes through SetValue. maxValue changes only through
 * SetWithoutAnimation, so call it first to get a ratio display.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;


public class UIValueSlider : MonoBehaviour
{
	private const float UPDATE_DELTA_TIME = 0.015f;

	[SerializeField] protected Text countText;
	[SerializeField] protected MainSlider slider;
	/// <summary>
	/// Delay before counting begins; zero or less skips it.
	/// </summary>
	[SerializeField] float timeout;
	/// <summary>
	/// Scales the duration by (1 + m), so 0.5 turns 0.15 s into 0.225 s.
	/// </summary>
	[SerializeField] float durationAddMultiplier;

	protected int newval;
	protected int cCount;
	protected int maxValue;
	public bool showAsPercentage = false;

	protected virtual void AnimationFinish()
	{
		StopAllCoroutines ();
	}

	/// <summary>
	/// Reads the count on display, which lags the last value set while an animation runs.
	/// </summary>
	public virtual int Value
	{
		get { return cCount; }
		set
		{
			newval = value;
			// Stopping the old animation makes the new one start from the count currently shown.
			StopAllCoroutines();
			this.StartCoroutineSafe(UpdateAnimation());
		}
	}

	public void SetWithoutAnimation(int newCount, int maxValue)
	{
		this.maxValue = maxValue;
		cCount = newCount;
		SetValue(newCount);
	}

	private float AnimationDurationByCount(int countToUpdate)
	{
		// A change of 500 takes 0.15 s, exactly 1000 takes 0.25 s, and 10000 or more takes 0.5 s.
		if (countToUpdate < 1000)
			return 0.15f;
		else if (countToUpdate < 10000)
			return 0.25f;
		else
			return 0.5f;
	}

	private IEnumerator UpdateAnimation()
	{
		var progress = 0f;
		var startValue = cCount;
		var endValue = newval;
		var duration = AnimationDurationByCount(Mathf.Abs(cCount - newval)) * (1 + durationAddMultiplier);

		yield return new WaitForEndOfFrame ();

		if (timeout > 0f)
		{
			yield return new WaitForSeconds (timeout);
		}

		// With a duration of 0.15, each step adds 0.1. Lerp clamps progress to 1, so the step that
		// passes 1 still lands exactly on endValue.
		while (progress <= 1f)
		{
			progress += UPDATE_DELTA_TIME / duration;

			// The cast truncates toward zero: going from 0 to 7 at progress 0.5 gives 3.
			cCount = (int)Mathf.Lerp(startValue, endValue, progress);
			cCount = (cCount < 0) ? 0 : cCount;

			SetValue (cCount);

			yield return new WaitForSeconds (UPDATE_DELTA_TIME);
		}

		AnimationFinish ();
	}

	protected virtual void SetValue(int _value)
	{
		// Example: 30 of 120 puts the fill at 0.25 and shows "25%" or "30/120". At 150 of 120 the
		// fill clamps to 1 but the text still reads "150/120".
		if (maxValue > 0)
		{
			var v = Mathf.Clamp01((float)_value / (float)maxValue);
			slider.value = v;
			if (showAsPercentage)
			{
				countText.text = (v * 100f).ToString("##0") + "%";
			}
			else
			{
				countText.text = _value + "/" + maxValue;
			}
		}
		else
		{
			// Without a maximum, the slider is full and the text shows only the number.
			slider.value = 1f;
			countText.text = _value.ToString ();
		}
	}
}
