using UnityEngine;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// A world object that takes recipe drops for another object (GetTarget) and may play a trigger
	/// on its animator when a drop is accepted.
	/// </summary>
	public interface IDropTarget
	{
		GameObject GetTarget();
		Animator GetAnimator();
		string GetAnimatorDropTriggerName();
	}
}
