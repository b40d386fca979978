/*
 * Makes a map zone act as a tourist target. Init reads the task generator from the "tasks" filter
 * and makes the map object neither draggable nor clickable. The zone is free to give a task only
 * while no tourist claims it. It returns walking spots inside or just outside its footprint. When
 * a task is completed it runs a joy routine on the tourist, which the tourist's walk-around waits
 * for.
 */
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;
using UnityEngine;
using Debug = UnityEngine.Debug;
using WaitForSeconds = UnityEngine.WaitForSeconds;

public class EntityTradeZone : EntityBase, ITouristTarget
{
	public event System.Action OnTaskChanged;
	private TaskData generator;
	/// <summary>
	/// Footprint from the map object data, used to spread walking spots.
	/// </summary>
	private Vector3 size;

	protected override void Init()
	{
		base.Init();

		generator = FilterValues.GetValue<TaskData>(EntityData, "tasks");

		if (generator == null)
		{
			Debug.LogError("Generator item for " + EntityData + " is not specified as filter with key 'tasks'.");
		}

		ComponentMapObjectData data = GetData<ComponentMapObjectData>();

		if (data != null)
		{
			data.ObjectType = MapObject.Type.Normal;
			data.IsDraggable = false;
			data.IsClickableSet(this, false, 100);

			size = data.MapSize;
		}
	}
	
	public bool CanGetTask()
	{
		// Free only when no tourist has claimed this zone.
		return EntityTourist.GetTourist(this) == null;
	}

	/// <summary>
	/// Every task comes from the "tasks" filter generator, asking for the preferred item first.
	/// </summary>
	public QuestInfo GetTask(ItemData _preferedItem = null)
	{
		return Player.Tasks.AddQuest(generator, _preferedItem);
	}

	public Vector3 GetTargetPosition()
	{
		// Offsets inside the footprint using RandomXZ over -0.25 to 0.25.
		return ViewObjectPosition + size.RandomXZ(-0.25f, 0.25f);
	}

	public Vector3 GetTargetNearPosition()
	{
		// Half the time the spot is on the left or right edge, otherwise on the front or back
		// edge, with the other axis jittered. Example: size (4,_,2) gives x = ±4 with z in [-1,
		// 1).
		if (Random.value >= 0.5f)
		{
			return ViewObjectWorldPosition + new Vector3(Random.value >= 0.5f ? size.x : -size.x, 0, (-0.5f + Random.value) * size.z);
		}
		else
		{
			return ViewObjectWorldPosition + new Vector3((-0.5f + Random.value) * size.x, 0, Random.value >= 0.5f ? size.z : -size.z);
		}
	}

	public IEnumerator TaskComplete(EntityTourist _tourist)
	{
		// IDLE holds the tourist during the animation. One of two joy states is chosen at random,
		// and a frame passes so the animator has switched before its timing is read.
		_tourist.CurrentEntityState = EntityState.IDLE;
		ComponentAnimatorData touristAnimData = _tourist.GetData<ComponentAnimatorData>();
		touristAnimData.SwitchToState(Random.value < 0.5f ? "Joy1" : "Joy2");

		yield return null;

		// Waits out the current animation plus two more loops, then NONE, then 3 seconds.
		yield return new WaitForSeconds(touristAnimData.TimeTillAnimationEnd + touristAnimData.AnimationLength * 2);

		_tourist.CurrentEntityState = EntityState.NONE;

		yield return new WaitForSeconds(3);
	}
}
