namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// A training clip: each name is both the animator state and the title's localisation key;
	/// the window's data (GUI/UITraningAnimation) gives each its animator.
	/// </summary>
	public enum TraningAnimationEnum
	{
		DragItem
	}
}
