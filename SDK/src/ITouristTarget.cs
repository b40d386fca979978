using System;
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;

// A place that gives tourists tasks (a trade zone); one tourist at a time.
public interface ITouristTarget
{
	event Action OnTaskChanged;
	bool CanGetTask();
	QuestInfo GetTask(ItemData _preferedItem = null);
	UnityEngine.Vector3 GetTargetPosition();
	UnityEngine.Vector3 GetTargetNearPosition();
	IEnumerator TaskComplete(EntityTourist _tourist);
}
