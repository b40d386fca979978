using Mimenia.SDK.Tools;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// A value slider for seconds: the bar as the base draws it, the text as a time.
	/// </summary>
	public class UITimeSlider : UIValueSlider
	{
		protected override void SetValue(int _value)
		{
			base.SetValue(_value);
			countText.text = Clocks.SecToTime(_value);
		}
	}
}
