/*
 * Defines a permanent citizen that takes a quest from its main generator only while it holds none
 * and a premade quest exists. It tries again after each completion and after each state change,
 * once the player is loaded. On stopping it ends movement, plays a random idle greeting and, when
 * a unit was passed, reminds about its quest.
 */
using Mimenia.SDK;
using UnityEngine;
using Mimenia.SDK.Entities;

public class EntitySanta : EntityCitizen {
	protected override void Init() {
		base.Init();
		IsTemporary = false;
	}

	protected override bool CanTakeQuest() {
		return Quest == null && Player.Tasks.GotPremade(MainGenerator);
	}

	protected override void CompleteQuest() {
		base.CompleteQuest();
		TakeQuest();
	}

	protected override void OnStop(Unit _unit) {
		if (isMoving) {
			isMoving = false;
			map.IsClickableReset(this);
			onGlobalArrived.Execute(this);
			onArrived.Execute(this);
		}

		Target = null;
		PlayHello(unit.appearance.IdleAnimationStates.GetRandom());
		if (Quest != null && onQuestRemind != null && _unit != null) {
			onQuestRemind(this, Quest);
		}
	}

	protected override void OnAfterStateChanged(EntityState _newState) {
		// State changes are ignored while the entity has no view or is still initializing.
		if (ViewObject == null || IsInitializing) {
			return;
		}

		switch (_newState) {
			case EntityState.IDLE:
				DisapplyOnStop();
				MoveStop();
				break;
			default:
				StartMoving();
				break;
		}

		if (Player.Loaded) {
			TakeQuest();
		}
	}
}
