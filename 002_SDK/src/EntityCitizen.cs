using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;
using UnityEngine;

/// <summary>
/// Walking townsperson whose quests come from its MainGenerator. It strolls around its home (or
/// to Target), and after each stop plays a hello and rests StopTime seconds before walking on,
/// unless it is IDLE.
/// </summary>
public class EntityCitizen : EntityNPC
{
	[SerializeField, Id(typeof(TaskDatabase))]
	private int mainGenerator;

	public float WalkRadius = 4f;
	public float StopTime = 5f;

	private Vector3 home;
	private bool homeSet;
	private Coroutine onStopRoutine;

	public TaskData MainGenerator { get { return TaskDatabase.instance[mainGenerator]; } }

	/// <summary>An entity to walk to; cleared when the citizen stops.</summary>
	public EntityBase Target { get; set; }

	protected override void Init()
	{
		base.Init();
		IsTemporary = true;
		Player.OnAfterLoaded += OnPlayerLoaded;
	}

	public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
	{
		Player.OnAfterLoaded -= OnPlayerLoaded;
		base.Destroy(_isClearing, _removeViewObject);
	}

	/// <summary>Quests need the loaded player, so a citizen shown during loading takes one now.</summary>
	private void OnPlayerLoaded(Player _player, bool _firstLoad)
	{
		if (_player == Player && ViewObject != null) TakeQuest();
	}

	protected virtual bool CanTakeQuest()
	{
		return Quest == null && MainGenerator != null;
	}

	public void TakeQuest()
	{
		if (Quest != null || !CanTakeQuest()) return;
		GiveQuest(Player.Tasks.AddQuest(MainGenerator));
	}

	/// <summary>Replaces the quest (cancelling the old one); null takes it away.</summary>
	public void GiveQuest(QuestInfo _quest)
	{
		if (Quest != null && Quest != _quest) Player.Tasks.QuestCancel(Quest);
		Quest = _quest;
		if (Quest != null && ViewObject != null) onQuestRemind.Execute(this, Quest);
	}

	public void PlayHello(StringHashed _state)
	{
		DisapplyOnStop();
		if (ViewObject == null) return;
		var animator = ViewGameObject.GetComponentInChildren<Animator>();
		if (animator != null && (object)_state != null) animator.Play(_state.Hash);
		if (unit != null && unit.isActiveAndEnabled) onStopRoutine = unit.StartCoroutine(ResumeAfterStop());
	}

	private IEnumerator ResumeAfterStop()
	{
		yield return new WaitForSeconds(StopTime);
		onStopRoutine = null;
		if (CurrentEntityState != EntityState.IDLE) StartMoving();
	}

	/// <summary>Cancels the rest-then-walk that follows a stop.</summary>
	public void DisapplyOnStop()
	{
		if (onStopRoutine != null && unit != null) unit.StopCoroutine(onStopRoutine);
		onStopRoutine = null;
	}

	protected override void StartMoving()
	{
		base.StartMoving();
		if (unit == null || unit.IsMoving) return;
		isMoving = unit.Move(GetWalkPoint());
	}

	private Vector3 GetWalkPoint()
	{
		if (Target != null)
		{
			var targetMap = Target.GetData<ComponentMapObjectData>();
			return targetMap != null ? targetMap.PreEntrancePosition() : Target.ViewObjectWorldPosition;
		}
		if (!homeSet)
		{
			home = ViewObjectPosition;
			homeSet = true;
		}
		return home + new Vector3(WalkRadius, 0f, WalkRadius).RandomXZ(-1f, 1f);
	}

	protected override void OnStop(Unit _unit)
	{
		base.OnStop(_unit);
		Target = null;
		if (unit != null && unit.appearance != null) PlayHello(unit.appearance.IdleAnimationStates.GetRandom());
	}

	protected override void OnViewEnable()
	{
		base.OnViewEnable();
		if (CurrentEntityState != EntityState.IDLE) StartMoving();
		if (Player.Loaded) TakeQuest();
	}

	protected override void OnViewDisable()
	{
		DisapplyOnStop();
		base.OnViewDisable();
	}
}
