using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// A button that can pulse its scale to draw the eye (Pump).
	/// </summary>
	public class EnhancedButton : Button
	{
		private const float PumpTime = 0.4f;
		private const float PumpScale = 0.25f;

		public void Pump()
		{
			if (!isActiveAndEnabled)
			{
				return;
			}
			StopAllCoroutines();
			StartCoroutine(PumpRoutine());
		}

		private IEnumerator PumpRoutine()
		{
			for (float t = 0f; t < PumpTime; t += Time.deltaTime)
			{
				transform.localScale = Vector3.one * (1f + PumpScale * Mathf.Sin(Mathf.PI * t / PumpTime));
				yield return null;
			}
			transform.localScale = Vector3.one;
		}
	}
}
