/*
 * Mirrors an EntityChristmasTree in its Animator and present boxes. Init subscribes to the tree's
 * events and OnDestroy unsubscribes from them. UpdateReward switches the tree animation and shows
 * or hides the boxes one by one. OnCollect splits the delayed item effects across the presents and
 * opens each one in turn. OnLevel plays the level-up sequence when the level band changes. Each
 * handler stops running coroutines before starting its own, so a new event cuts off any sequence
 * in progress.
 */
using System;
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using UnityEngine;

public class ChristmasTreeView : MonoBehaviour, IEntityView {
	[Serializable]
	public class LevelImage {
		public int TreeLevel;
		public StringHashed StayAnim;
		public StringHashed CompleteAnim;
		public StringHashed HappyAnim;
	}
	public Animator TreeAnim;
	/// <summary>
	/// GetLevelInfo scans this array from the end, so the entries must be sorted by ascending
	/// TreeLevel.
	/// </summary>
	public LevelImage[] Images = new LevelImage[1];
	[NonSerialized]
	public EntityChristmasTree Tree;

	public ChristmasTreePresent[] Presents;

	public ParticleSystem[] LevelUpEffects;

	/// <summary>
	/// Holds the level this view last showed, so that OnLevel can tell whether a decoration moved
	/// the tree into another band.
	/// </summary>
	private int treeLevelVisual;

	private void Awake() {
		foreach (var ctp in Presents) {
			ctp.gameObject.SetActive(false);
		}
	}

	public void Init(EntityBase _base, EntityData _data) {
		Tree = _base as EntityChristmasTree;
		if (Tree == null) {
			return;
		}

		Tree.OnRewardReady += UpdateReward;
		Tree.OnBeforeRewardCollected += PrepareToCollect;
		Tree.OnRewardCollected += OnCollect;
		Tree.OnDecorationUsed += OnLevel;

		treeLevelVisual = Tree.TreeLevel;
		UpdateReward();
	}

	private void OnDestroy() {
		if (Tree == null) {
			return;
		}

		Tree.OnBeforeRewardCollected -= PrepareToCollect;
		Tree.OnRewardReady -= UpdateReward;
		Tree.OnRewardCollected -= OnCollect;
		Tree.OnDecorationUsed -= OnLevel;
	}

	private void PrepareToCollect() {
		// The tree raises this event before it removes joy and adds rewards, so those item effects
		// are held back until PlayCollectAnimation ends the delay and distributes them.
		Tree.Player.Items.EffectDelayBegin();
	}

	private void OnCollect() {
		StopAllCoroutines();
		StartCoroutine(PlayCollectAnimation());
	}

	private void OnLevel(ItemCraftData _itemCraftData) {
		// LevelImage references are compared, so the animation plays only when a threshold is
		// crossed. With thresholds 0 and 5, a change from 3 to 4 plays nothing, while a change
		// from 4 to 6 plays it.
		var levelChanged = GetLevelInfo(treeLevelVisual) != GetLevelInfo(Tree.TreeLevel);
		treeLevelVisual = Tree.TreeLevel;

		if (levelChanged) {
			StopAllCoroutines();
			StartCoroutine(PlayLevelUpAnimation());
		}
	}

	private IEnumerator PlayLevelUpAnimation() {
		foreach (var effect in LevelUpEffects) {
			effect.Play();
		}
		yield return new WaitForSeconds(3f);

		var scl = TreeAnim.transform.localScale;
		// The tween ends at a quarter of full scale; the image is swapped while the tree is small,
		// and the second tween grows it back.
		TweenScaleMulti.Begin(TreeAnim.gameObject, 0.5f, scl, Vector3.one, new Vector3(1.2f, 0.9f, 1.2f), new Vector3(1.15f, 0.95f, 1.15f), new Vector3(1.1f, 1.1f, 1.1f), Vector3.one, Vector3.one*0.25f);
		int cnt = 0;
		while (cnt++ < 5) {
			// cnt is incremented inside the condition, so the five puffs step down from 4 units
			// above the tree to 0.
			ClickerObjectBase.PlayPuff(TreeAnim.transform.position + Vector3.up*(5-cnt), "Puff");
			yield return new WaitForSeconds(0.1f);
		}

		UpdateTreeImage();
		TweenScaleMulti.Begin(TreeAnim.gameObject, 0.2f, scl, Vector3.one*0.25f, new Vector3(0.9f, 1.2f, 0.9f), new Vector3(1.05f, 0.95f, 1.05f), Vector3.one);
	}

	private IEnumerator PlayCollectAnimation() {
		LevelImage info = GetLevelInfo(Tree.TreeLevel);
		TreeAnim.Play(info.HappyAnim.Hash);

		PlayerItems.EffectStack effects = Tree.Player.Items.EffectDelayEnd();
		var customStacks = new PlayerItems.EffectStack[Presents.Length];
		for (int i = customStacks.Length - 1; i >= 0; --i) {
			customStacks[i] = new PlayerItems.EffectStack();
		}

		int j = 0;
		// Negative entries stay in the main stack and are attached to the tree. Each positive
		// entry is split into single items that are dealt round-robin across the presents and then
		// removed from the main stack. With 2 presents, an entry with a count of 3 gives two items
		// to present 0 and one to present 1.
		for (int i = effects.Stack.Count - 1; i >= 0; --i) {
			PlayerItems.OnItemUpdateStack stack = effects.Stack[i];
			if (stack.Count < 0) {
				stack.Object = TreeAnim.gameObject;
				continue;
			}

			for (int k = stack.Count - 1; k >= 0; --k) {
				customStacks[j].Stack.Add(new PlayerItems.OnItemUpdateStack(stack.ID, 1, Presents[j].gameObject, DisplayType.Drop, stack.IsFirstItem));
				j = ++j % Presents.Length;
			}
			effects.Stack.RemoveAt(i);
		}

		// The effects left in the main stack, which are the negative entries, play immediately;
		// each present's share waits for that present to open.
		Tree.Player.Items.EffectDelayExecute(effects);

		yield return new WaitForSeconds(0.4f);
		ClickerObjectBase.PlayPuff(transform.position, "Confetti");
		yield return new WaitForSeconds(0.3f);

		for (int i = 0; i < Presents.Length; ++i) {
			StartCoroutine(TakePresent(Presents[i], customStacks[i]));
			yield return new WaitForSeconds(0.2f);
		}
		UpdateTreeImage();

	}

	private IEnumerator TakePresent(ChristmasTreePresent _present, PlayerItems.EffectStack _stack) {
		// The present's items are shown only after its open sequence has finished.
		yield return _present.OpenUp();
		AudioController.Play("boxPick");
		Tree.Player.Items.EffectDelayExecute(_stack);
		yield return new WaitForSeconds(1f);
		TweenScaleMulti.Begin(_present.gameObject, 0.5f, _present.transform.localScale, Vector3.one, new Vector3(1.2f, 0.9f, 1.2f), new Vector3(1.15f, 0.95f, 1.15f), new Vector3(1.1f, 1.1f, 1.1f), Vector3.one, Vector3.zero);
		yield return new WaitForSeconds(0.5f);
		ClickerObjectBase.PlayPuff(_present.transform.position, "Puff");
		_present.gameObject.SetActive(false);
	}

	private void UpdateReward() {
		UpdateTreeImage();
		StopAllCoroutines();
		StartCoroutine(ShowBoxes(Tree.RewardReady));
	}

	private LevelImage GetLevelInfo(int _treeLevel) {
		for (int i = Images.Length - 1; i >= 0; --i) {
			// Returns the last entry whose TreeLevel does not exceed the given level, or null when
			// the level is below the first entry.
			if (_treeLevel >= Images[i].TreeLevel) {
				return Images[i];
			}
		}
		return null;
	}

	private void UpdateTreeImage() {
		LevelImage info = GetLevelInfo(Tree.TreeLevel);
		TreeAnim.Play(Tree.RewardReady ? info.CompleteAnim.Hash : info.StayAnim.Hash);
	}

	private IEnumerator ShowBoxes(bool _isVisible) {
		var waiter = new WaitForSeconds(0.1f);
		foreach (ChristmasTreePresent present in Presents) {
			present.gameObject.SetActive(_isVisible);
			yield return waiter;
		}
	}
}
