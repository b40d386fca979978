namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// A training clip: each name is both the animator state and the title's localisation key.
	/// The clips are named by the window's data.
	/// </summary>
	public enum TraningAnimationEnum
	{
	}
}
