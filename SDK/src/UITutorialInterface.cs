/*
 * Tutorial popup that shows a text bubble, an optional next button and a mob model drawn on the
 * UI, and runs one pending OnNext callback when the player advances or the window closes. Show is
 * the entry point: it runs any previous pending callback, stores the new one, decides whether a
 * camera click closes the window, opens it and shows the mob. A close requested through TryClose
 * is delayed two frames, and reopening in between cancels it. Mob models are instantiated,
 * stripped of gameplay components, moved to the UI layer and reused by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using Mimenia.SDK;
using Object = UnityEngine.Object;

public class UITutorialInterface : WindowBase
{
    [SerializeField]
    private Button nextButton;
    [SerializeField]
    private Text text;
    [SerializeField]
    private GameObject defaultMob;
    [SerializeField]
    private GameObject place;
    [SerializeField]
    private GameObject dialogBubble;

    private static UITutorialInterface instance;

    public static Button NextButton
    {
        get { return instance.nextButton; }
    }

    public enum TutorialPosition
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    /// <summary>
    /// True only during the frame after Show, so a weak Hide in that frame is ignored.
    /// </summary>
    private bool justShown;

    private Coroutine CloseRoutine;

    private event Action OnNext;
    private EntityBase speakerMob;
    private EntityState prevState;
    public static Action<WindowBase> onTutorialOpen, onTutorialClose;

    private IEnumerator TimeoutClose()
    {
        // Waits two frames, then closes and runs the pending callback; CloseRoutine is cleared
        // last so TryClose can schedule again.
        yield return null;
        yield return null;
        Close(true);

        OnNext.Execute();
        OnNext = null;
        CloseRoutine = null;
    }

    private IEnumerator JustShownRoutine()
    {
        justShown = true;
        yield return null;
        justShown = false;
    }

    /// <summary>
    /// Returns false in every case and schedules the delayed close at most once, only while open
    /// and active.
    /// </summary>
    protected override bool TryClose()
    {
        if (IsOpened && gameObject.activeSelf && CloseRoutine == null)
        {
            CloseRoutine = StartCoroutine(TimeoutClose());
        }

        return false;
    }

    private void CloseCancel()
    {
        if (CloseRoutine != null)
        {
            StopCoroutine(CloseRoutine);
            CloseRoutine = null;
        }
    }

    private void NextStep()
    {
        // Next button handler: the callback runs after Close and is then cleared.
        Close();

        OnNext.Execute();
        OnNext = null;
    }

    protected override void Awake()
    {
        instance = this;
        
		Settings = WindowSettings.Popup;
        // The bubble's starting local position is kept so OnOpen can put it back.
        dialogPosition = dialogBubble.transform.localPosition;
        dialogRect = (RectTransform) dialogBubble.transform;
        parentRect = (RectTransform) dialogRect.parent;
        nextButton.onClick.AddListener(NextStep);
    }

    public override void OnOpen()
    {
        // Cancelling a pending delayed close first keeps the window open when it is reopened
        // within those two frames.
        CloseCancel();
        onTutorialOpen.Execute(this);

        speakerMob = null;

        if (speakerMob == null || speakerMob.ViewGameObject == null)
        {
            mobParent.SetActive(true);
            place.SetActive(true);
            dialogBubble.transform.localPosition = dialogPosition;
        }
        else
        {
            mobParent.SetActive(false);
            place.SetActive(false);

            prevState = speakerMob.CurrentEntityState;
            speakerMob.StateChange(EntityState.Action);

            //setAnim to hello
            //setCamera zoom on mob
            var animator = speakerMob.ViewGameObject.GetComponentInChildren<Animator>();
            if (animator != null)
            {
                animator.Play("Hello");
            }

            GameCamera.instance.Follow(speakerMob.ViewObjectTransform);
            GameCamera.instance.Zoom(GameCamera.ZoomLevel.Near, false);
        }
    }

    private Vector3 dialogPosition;
    private RectTransform dialogRect;
    private RectTransform parentRect;
    private Vector3 offset;

    private void LateUpdate()
    {
        // With a speaker mob set, the mob's world position plus offset goes through the main
        // camera to the screen and then into the bubble parent's space through the HUD camera, so
        // the bubble tracks the mob each frame.
        if (speakerMob == null)
        {
            return;
        }

        var point = RectTransformUtility.WorldToScreenPoint(Camera.main, speakerMob.ViewObjectWorldPosition + offset);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect,
            point,
            HUD.Camera,
            out point);

        dialogRect.localPosition = point;
    }

    public override void OnClose()
    {
        // Restores normal zoom and, for players at level 3 or above, the mob's earlier state; it
        // then drops the camera click hook, runs and clears OnNext, and raises the close event.
        if (speakerMob != null)
        {
            GameCamera.instance.Zoom(GameCamera.ZoomLevel.Normal, false);
            if (Player.Current.level >= 3)
            {
                speakerMob.StateChange(prevState);
            }
        }

        GameCamera.OnClick -= OnClick;
        OnNext.Execute();
        OnNext = null;
        onTutorialClose.Execute(this);
    }

    private void OnClick(Transform _transform)
    {
        Close();
    }

    public static void Show(string _text, [CanBeNull] Action _onNext,
        TutorialPosition _position = TutorialPosition.TopLeft, bool _forceButton = false, GameObject mob = null, bool _closeOnAnyClick=false)
    {
        var win = GUIManager.Instance.GetWindow<UITutorialInterface>();

        win.text.text = _text;

        // A callback still pending from the previous step runs before it is replaced, so new text
        // does not skip it.
        win.OnNext.Execute();
        win.OnNext = _onNext;
        win.nextButton.gameObject.SetActive(_onNext != null);
        // Removing first keeps at most one subscription; clicks close the window when there is no
        // callback but a forced button, or when any click should close.
        GameCamera.OnClick -= win.OnClick;
        if ((_onNext == null && _forceButton) || _closeOnAnyClick)
        {
            GameCamera.OnClick += win.OnClick;
        }

        win.CloseCancel();

        if (mob != null)
            win.SetMob(mob);

        // Opens only if not already open; the just-shown coroutine starts only while the object is
        // active, because Unity cannot start coroutines on inactive objects.
        if (!win.IsOpened)
            win.Open();

        if (win.gameObject.activeSelf)
            win.StartCoroutine(win.JustShownRoutine());

		win.ShowMob (mob);
    }


    public static void Hide(bool _weak = false)
    {
        var win = GUIManager.Instance.GetWindow<UITutorialInterface>();

        // A weak hide is ignored in the frame right after Show; a normal hide closes whenever the
        // window is open.
        if (win.IsOpened && (!_weak || !win.justShown))
            win.Close();
    }

    public static bool IsOpen()
    {
        var win = GUIManager.Instance.GetWindow<UITutorialInterface>();
        // Counts as open while active and not in the middle of closing.
        return win.gameObject.activeSelf && !win.isClosing;
    }

    public GameObject mobParent;
    private Coroutine animationRoutine;

    [SerializeField]
	private float animDelay = 8;
	private List<GameObject> allMobs = new List<GameObject>();

	public void ShowMob(GameObject entityCustomer)
	{
		if (entityCustomer == null)
			entityCustomer = defaultMob;
		
		ShowMobsPrefab(entityCustomer);
	}
	private void HideMobsPrefabs()
	{
        foreach (var _item in allMobs)
        {
            _item.SetActive(false);
        }
    }

    private void SetMob(GameObject mob)
    {
        // Later ShowMob calls with no mob use this one; the bubble offset is one unit up, or the
        // collider's bounds minimum when a collider is found.
        defaultMob = mob;
        offset = Vector3.up;
        var collider = mob.GetComponentInChildren<Collider>();
        if (collider == null)
        {
            return;
        }

        offset = collider.bounds.min;
    }

    private void ShowMobsPrefab(GameObject prefab)
	{
        HideMobsPrefabs();

        foreach (var _item in allMobs)
        {
            // Reuses an instance when either name contains the other, e.g. prefab "Cat" matches
            // instance "Cat_Big"; otherwise a new copy is made.
            if (prefab.name.Contains(_item.name) || _item.name.Contains(prefab.name))
            {
                _item.gameObject.SetActive(true);
                StartClickerAnim(_item);
                return;
            }
        }
        SetMobsPrefab(prefab);
	}
	private void SetMobsPrefab(GameObject prefab)
	{
        var tempObj = Object.Instantiate(prefab);
        // Dropping the clone suffix lets the copy match its prefab's name on later calls.
        tempObj.name = tempObj.name.Replace("(Clone)", string.Empty);
        allMobs.Add(tempObj);

        // Gameplay components and the collider are disabled so the copy serves only as a display
        // model on the UI.
        var appearance = tempObj.GetComponent<UnitAppearance>();
        if (appearance != null)
            appearance.enabled = false;

        var billbord = tempObj.GetComponent<Billboard>();
        if (billbord != null)
            billbord.enabled = false;

        var yardUnit = tempObj.GetComponent<YardUnit>();
        if (yardUnit != null)
            yardUnit.enabled = false;


        var boxColider = tempObj.GetComponent<BoxCollider>();
        if (boxColider != null)
            boxColider.enabled = false;


        var clicker = tempObj.GetComponent<ClickerObject>();
        if (clicker != null)
            clicker.enabled = false;

        // Layer 5 is Unity's built-in UI layer; the root and every child move to it, and sprite
        // renderers use the Overlay sorting layer.
        tempObj.gameObject.layer = 5;

        tempObj.transform.SetParent(mobParent.transform);

        var childs = tempObj.GetComponentsInChildren<Transform>(true);

        tempObj.layer = 5;
        foreach (var child in childs)
        {
            child.gameObject.layer = 5;
            var rend = child.GetComponent<SpriteRenderer>();
            if (rend != null)
            {
                rend.sortingLayerName = "Overlay";
            }
        }
        tempObj.SetActive(false);

        tempObj.transform.SetParent(mobParent.transform);
        // Placed at the mob parent's origin with unit scale and no rotation before being shown.
        tempObj.transform.localPosition = Vector3.zero;
        tempObj.transform.localScale = Vector3.one;
        tempObj.transform.rotation = Quaternion.identity;

        tempObj.SetActive(true);
        allMobs.Add(tempObj);
        StartClickerAnim(tempObj);
    }

	private void StartClickerAnim(GameObject clicker)
	{
        // The previous animation coroutine is stopped first; without a UnitAppearance the idle
        // list stays empty.
        this.StopCoroutine(ref animationRoutine);
        var idleAnimationStates = new List<StringHashed>();
        var appearance = clicker.GetComponent<UnitAppearance>();
        if (appearance != null)
        {
            idleAnimationStates = appearance.IdleAnimationStates;
        }

        var animator = clicker.GetComponent<Animator>() ?? clicker.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animationRoutine = StartCoroutine(UpdateAnimation(animator, idleAnimationStates));
        }

        var spine = clicker.GetComponent<SkeletonAnimation>();
        if (spine != null)
        {
            animationRoutine = StartCoroutine(UpdateClickerAnimation(spine, idleAnimationStates));
        }
    }

    /// <summary>
    /// Plays a random idle state and waits a frame so the state info reflects it. It then waits
    /// that clip's length minus one frame before picking again. With no states it waits one frame
    /// and ends.
    /// </summary>
    private IEnumerator UpdateAnimation(Animator mobAnimator, List<StringHashed> _animations)
    {
        if (_animations.Count == 0)
        {
            yield return null;
            yield break;
        }

        while (true)
        {
            mobAnimator.Play(_animations.GetRandom(null).Hash);
            yield return null;
            yield return new WaitForSeconds(mobAnimator.GetCurrentAnimatorStateInfo(0).length - Time.deltaTime);
        }
    }

    private IEnumerator UpdateClickerAnimation(SkeletonAnimation spine, List<StringHashed> idleAnimationStates)
	{
		// With no idle states nothing plays, as in UpdateAnimation.
		if (idleAnimationStates.Count == 0)
			yield break;
		// Alternates a random idle animation for 1.5 seconds with "stay_wait" for animDelay
		// seconds, 8 by default.
		while(true)
		{
			spine.AnimationName = idleAnimationStates[UnityEngine.Random.Range(0, idleAnimationStates.Count)];
			yield return new WaitForSeconds( 1.5f);

			spine.AnimationName = "stay_wait";
			yield return new WaitForSeconds(animDelay);
		}
	}
}
