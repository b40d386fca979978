using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// A tab button: icon, name and the selected mark; a press hands back its index.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class TabItem : MonoBehaviour
	{
		[SerializeField]
		private Image icon;
		[SerializeField]
		private Text nameText;
		[SerializeField]
		private GameObject selectedMark;

		public int Index { get; private set; }

		public void Init(Sprite _icon, string _name, bool _selected, int _index, Action<int> _onClick)
		{
			Index = _index;
			icon.sprite = _icon;
			nameText.text = Language.Get(_name);
			selectedMark.SetActive(_selected);
			var button = GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() => _onClick.Execute(_index));
		}
	}
}
