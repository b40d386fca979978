using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;
using UnityEngine;

// A walking townsperson whose quests come from MainGenerator. It strolls around its home (or to Target); after each
// stop it says hello and rests StopTime seconds, then walks on unless IDLE.
public class EntityCitizen : EntityNPC
{
	[SerializeField, Id(typeof(TaskDatabase))]
	private int mainGenerator;

	public float WalkRadius = 4f;
	public float StopTime = 5f;

	private Vector3? home;
	private Coroutine onStopRoutine;
	private bool destroying;

	public TaskData MainGenerator => TaskDatabase.instance[mainGenerator];

	public EntityBase Target { get; set; }

	protected override void Init()
	{
		base.Init();
		Player.OnAfterLoaded += OnPlayerLoaded;
	}

	public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
	{
		Player.OnAfterLoaded -= OnPlayerLoaded;
		destroying = true;
		base.Destroy(_isClearing, _removeViewObject);
	}

	// quests need the loaded player
	private void OnPlayerLoaded(Player _player, bool _firstLoad)
	{
		if (_player == Player && ViewObject != null) TakeQuest();
	}

	protected virtual bool CanTakeQuest()
	{
		return MainGenerator != null;
	}

	public void TakeQuest()
	{
		if (Quest == null && CanTakeQuest()) GiveQuest(Player.Tasks.AddQuest(MainGenerator));
	}

	// after a hand-in or a reject the next quest comes at once (not when destroyed)
	protected override void CompleteQuest()
	{
		base.CompleteQuest();
		if (!destroying && Player.Loaded) TakeQuest();
	}

	// replaces the quest, cancelling the old one; null takes it away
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
		if (animator != null && _state != null) animator.Play(_state.Hash);
		if (unit != null && unit.isActiveAndEnabled) onStopRoutine = unit.StartCoroutine(ResumeAfterStop());
	}

	private IEnumerator ResumeAfterStop()
	{
		yield return new WaitForSeconds(StopTime);
		onStopRoutine = null;
		if (CurrentEntityState != EntityState.IDLE) StartMoving();
	}

	// cancels the rest-then-walk after a stop
	public void DisapplyOnStop()
	{
		if (onStopRoutine != null) unit.StopCoroutine(onStopRoutine);
		onStopRoutine = null;
	}

	protected override void StartMoving()
	{
		base.StartMoving();
		if (unit == null || unit.IsMoving) return;
		if (home == null) home = ViewObjectPosition;
		var targetMap = Target != null ? Target.GetData<ComponentMapObjectData>() : null;
		isMoving = unit.Move(targetMap != null ? targetMap.PreEntrancePosition()
			: home.Value + new Vector3(WalkRadius, 0f, WalkRadius).RandomXZ(-1f, 1f));
	}

	protected override void OnStop(Unit _unit)
	{
		base.OnStop(_unit);
		Target = null;
		PlayHello(unit.appearance.IdleAnimationStates.GetRandom());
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
