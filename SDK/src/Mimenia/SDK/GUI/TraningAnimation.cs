using System;
using UnityEngine;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// One entry of UITraningAnimation: the animator that plays the clip of State.
	/// </summary>
	[Serializable]
	public class TraningAnimation
	{
		public TraningAnimationEnum State;
		public Animator Animation;
	}
}
