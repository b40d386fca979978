using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// One language button of the settings window: shows its code and whether it is the current
	/// language.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class LanguageToggleButton : MonoBehaviour
	{
		[SerializeField]
		private Text label;
		[SerializeField]
		private GameObject selectedMark;

		public string Code { get; private set; }
		public bool IsActive { get; private set; }

		public void Init(string _code)
		{
			Code = _code;
			label.text = _code;
		}

		public void SetActive(bool _active)
		{
			IsActive = _active;
			selectedMark.SetActive(_active);
		}
	}
}
