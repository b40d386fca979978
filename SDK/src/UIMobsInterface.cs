/*
 * Serves an NPC customer who has a quest. It lists the quest's needs and visible rewards, shows an
 * optional timer, and displays an animated UI copy of the customer's model. Open(EntityBase) or
 * Show stops the NPC and calls Init, which starts the task and reward coroutines; the reward
 * coroutine brings up the model after one frame. Dragging a recipe item pays for the needed items
 * and tries to complete the quest, and a success sets didSell so that OnClose does not restart the
 * NPC's movement. The show-item button closes the window and leads the player to some source of
 * the first needed item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;

public partial class UIMobsInterface : WindowBase
{
    [SerializeField]
    private Text timeText;
    [SerializeField]
    private GroupLayoutPool taskItems;
    [SerializeField]
    private GUIList rewardItems;
    public Button showItemButton, waitButton, noButton;

    /// <summary>
    /// The customer being served. It is set by Init and stays set after closing, so ShowItem and
    /// OnClose can still read it.
    /// </summary>
    private EntityNPC _entityCustomer;
    private List<Item> _needs;

    public GameObject needs;
    [SerializeField]
    private Text bubbleText;

    [SerializeField]
    private Text bonusText;

    /// <summary>
    /// Set only when the quest completes inside the payment callback; OnClose uses it to decide
    /// whether the NPC walks on.
    /// </summary>
    private bool didSell = false;
    private Vector2 startPosition;

    /// <summary>
    /// Cache of UI copies of customer models, each named after its entity data so ShowMobsPrefab
    /// can reuse it.
    /// </summary>
    private List<GameObject> allMobs = new List<GameObject>();
    public GameObject mobParent;

    [SerializeField]
    private float animDelay = 8f;

    private void ReciepeDragStart(int itemId)
    {
        startPosition = Input.mousePosition;
    }

    private void ReciepeDragEnd()
    {
        // Any movement of the pointer between drag start and drag end counts as a drop, while a
        // drag that never moves does nothing.
        if (Vector2.Distance(startPosition, Input.mousePosition) > 0)
        {
            OnRecieptEnter();
        }
    }

    private void OnRecieptEnter()
    {
        TrySell();
    }

    private void TrySell()
    {
        // The sale goes ahead only when the quest is ready or skipable.
        if (!_entityCustomer.Quest.IsSkipable && !_entityCustomer.Quest.ready)
        {
            return;
        }

        // Quest completion runs in the payment callback, so it happens only after the needed items
        // have been paid. A completed quest marks the sale and closes the window; a failed
        // completion clears didSell.
        Payment.Pay(_needs, new Payment.EventHandler(() =>
        {
            if (_entityCustomer != null && _entityCustomer.TryCompleteQuest())
            {
                didSell = true;
                Close();
            }
            else
            {
                didSell = false;
            }
        }), null, gameObject);
    }

    private void StartClickerAnim(GameObject clicker)
    {
        // Clears any earlier animation loop, so only the model being shown keeps animating.
        StopAllCoroutines();

        var idleAnimationStates = new List<StringHashed>();
        var appearence = clicker.GetComponent<UnitAppearance>();
        if (appearence != null)
        {
            idleAnimationStates = appearence.IdleAnimationStates;
        }

        var animator = clicker.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            // A model named "girl" plays "cry" once and gets no looping Animator coroutine.
            if (clicker.name == "girl")
            {
                animator.CrossFade("cry", 0);
                StopAllCoroutines();
            }
            else
            {
                StartAnim(animator);
            }
        }

        var spine = clicker.GetComponent<SkeletonAnimation>();
        if (spine != null)
        {
            StartCoroutine(UpdateClickerAnimation(spine, idleAnimationStates));
        }
    }
    private IEnumerator UpdateClickerAnimation(SkeletonAnimation spine, List<StringHashed> idleAnimationStates)
    {
        while (true)
        {
            // Spine models loop: a random idle state for 1.5 seconds, then "stay_wait" for
            // animDelay seconds.
            spine.AnimationName = (string)idleAnimationStates[Random.Range(0, idleAnimationStates.Count)];

            yield return new WaitForSeconds(1.5f);
            spine.AnimationName = "stay_wait";

            yield return new WaitForSeconds(animDelay);
        }
    }
    private void HideMobsPrefabs()
    {
        foreach (var mob in allMobs)
        {
            mob.SetActive(false);
        }
    }
    private void ShowMobsPrefab(GameObject prefab)
    {
        HideMobsPrefabs();
        foreach (var mob in allMobs)
        {
            // Reuses a cached copy whose name matches the customer's entity data name and only
            // instantiates when none matches. The prefab argument matters only for that first
            // instantiation.
            if (_entityCustomer.EntityData.name == mob.name)
            {
                mob.SetActive(true);
                StartClickerAnim(mob);
                return;
            }
        }
        SetMobsPrefab(prefab);
    }
    private void SetMobsPrefab(GameObject prefab)
    {
        // Turns the instance into a display-only copy by disabling the appearance, billboard, yard
        // unit, collider and clicker components found on its root.
        var mob = GameObject.Instantiate(prefab);

        var ap = mob.GetComponent<UnitAppearance>();
        if (ap != null)
        {
            ap.enabled = false;
        }

        var bb = mob.GetComponent<Billboard>();
        if (bb != null)
        {
            bb.enabled = false;
        }

        var u = mob.GetComponent<YardUnit>();
        if (u != null)
        {
            u.enabled = false;
        }

        var c = mob.GetComponent<BoxCollider>();
        if (c != null)
        {
            c.enabled = false;
        }

        var cl = mob.GetComponent<ClickerObject>();
        if (cl != null)
        {
            cl.enabled = false;
        }

        // Layer 5 is Unity's built-in UI layer. The root and every child, inactive ones included,
        // are moved onto it so the copy renders with the UI.
        mob.gameObject.layer = 5;

        // This name is the key that ShowMobsPrefab matches on to find the cached copy next time.
        mob.name = _entityCustomer.EntityData.name;
        mob.transform.SetParent(mobParent.transform);

        var childrens = mob.GetComponentsInChildren<Transform>(true);
        mob.layer = 5;
        foreach (Transform t in childrens)
        {
            t.gameObject.layer = 5;
        }

        var handle = mob.GetComponent<SkeletonHandle>();
        if (handle != null)
        {
            handle.Init(_entityCustomer, _entityCustomer.EntityData);
        }

        // The copy stays inactive while it is reparented and its local position and scale are
        // reset, and it is switched on again afterwards.
        mob.SetActive(false);

        mob.transform.SetParent(mobParent.transform);

        mob.transform.localPosition = Vector3.zero;
        mob.transform.localScale = Vector3.one;

        mob.transform.rotation = new Quaternion(0, 0, 0, 0);
        mob.SetActive(true);

        allMobs.Add(mob);

        StartClickerAnim(mob);
    }

    private void StartAnim(Animator anim, string animName = "stay_hello")
    {
        anim.CrossFade(animName, 0);
        StopAllCoroutines();
        StartCoroutine(UpdateAnimation(anim));
    }
    private IEnumerator UpdateAnimation(Animator mobAnimator, string animName = "stay_hello")
    {
        while (true)
        {
            yield return new WaitForSeconds(animDelay);

            // Random.Range with integer bounds excludes the upper bound, so this is a 50/50 pick
            // between animName and "stay_wait" every animDelay seconds.
            var nextState = Random.Range(0, 2) == 0 ? animName : "stay_wait";

            mobAnimator.CrossFade(nextState, 0);
        }
    }

    public void ShowMob(GameObject entityCustomer)
    {
        mobParent.SetActive(true);
        ShowMobsPrefab(entityCustomer);
    }

    private void ShowItem()
    {
        // The window closes first, so any camera move or shop that follows is not hidden behind
        // it.
        Close();

        // Only the first needed item is looked up; with no needs this returns after closing.
        Item item = _needs != null && _needs.Count > 0 ? _needs[0] : null;

        if (item == null)
        {
            return;
        }

        var producers = Extensions.GetProducers(item,
            Extensions.ProducerType.Entity
            | Extensions.ProducerType.Clicker
            | Extensions.ProducerType.NPC
            | Extensions.ProducerType.CristmasTree
            | Extensions.ProducerType.Achievement);
        if (producers.Count > 0)
        {
            var objects = new List<GameObject>();

            foreach (var producer in producers)
            {
                objects.Add(producer.Object);
            }

            if (objects.Count > 0)
            {
                var CristmasTree = producers.Find((Extensions.Producer x) => x.Type == Extensions.ProducerType.CristmasTree);
                // The Christmas tree is dropped as a target when any other producer exists, and
                // the camera then goes to the nearest remaining one.
                if (CristmasTree != null && producers.Count > 1)
                {
                    objects.Remove(CristmasTree.Object);
                }

                var target = objects.FindNearest();
                GameCamera.instance.ShowObject(target.transform, null, true);
            }
        }
        else
        {
            var clickerProducers = ClickerManager.Instance.GetProducer(item.id);
            if (clickerProducers.Length > 0)
            {
                var group = ClickerManager.Instance.temps.Find(x => clickerProducers.Contains(x.Index));
                // Runs on ClickerManager's coroutine host instead of this window, whose coroutines
                // OnClose stops.
                ClickerManager.Instance.StartCoroutine(ClickerManager.Instance.ShowAppearTimer(group));
            }
            else
            {
                var _types = item.GetProducerTypes();
                if (_types.Count > 0)
                {
                    // With no world or clicker producer, the shop opens at the item's first
                    // producer type.
                    ShopWindow.Show(_types[0]);
                }
                else
                {
                    // The fallback stops when the quest is missing or skipable, or when the player
                    // already owns the item.
                    if (_entityCustomer.Quest == null || _entityCustomer.Quest.IsSkipable) return;
                    if (Mimenia.SDK.Player.Current.Items.ItemCount(item.id) > 0) return;

                    foreach (TaskData taskData in TaskDatabase.instance.entries)
                    {
                        foreach (var quest in taskData.PremadeQuests)
                        {
                            if (Mimenia.SDK.Player.Current.Tasks.QuestIsComplete(quest)) continue;

                            // Any incomplete premade quest that still rewards the item counts as a
                            // way to get it, so nothing is spawned.
                            if (quest.rewards.Contains(t => t.itemID == item.id))
                            {
                                return;
                            }
                        }
                    }
                    Debug.LogError("Spawned " + item.name + " since player can't recieve it anymore.");
                    // As a last resort, the item is spawned at a random point inside a random
                    // unlocked area and the camera is moved to it.
                    var itemObject = ItemObject.Create(item, Helpers.GetRandom(AreaManager.instance.AreasUnlocked).ZoneBorder.GetRandomPoint());
                    GameCamera.instance.ShowObject(itemObject.transform, null, true);
                }
            }
        }
    }

    private void CancelQuest()
    {
        _entityCustomer.TryRejectQuest();
        Close();
    }

    public override void OnOpen()
    {
        didSell = false;
        UIEventManager.onReciepeDragStart += ReciepeDragStart;
        UIEventManager.onReciepeDragEnd += ReciepeDragEnd;
        showItemButton.onClick.AddListener(new UnityEngine.Events.UnityAction(ShowItem));
        waitButton.onClick.AddListener(new UnityEngine.Events.UnityAction(() => Close()));

        noButton.onClick.AddListener(new UnityEngine.Events.UnityAction(CancelQuest));
    }

    public override void OnClose()
    {
        // An NPC that was not sold to resumes walking. A sale leaves movement to the
        // quest-completion code.
        if (_entityCustomer != null && !didSell)
        {
            _entityCustomer.MoveStart();
        }
        // Unsubscribes the handlers that OnOpen added to the static drag events, so they do not
        // pile up over repeated opens.
        UIEventManager.onReciepeDragStart -= ReciepeDragStart;
        UIEventManager.onReciepeDragEnd -= ReciepeDragEnd;
        HideMobsPrefabs();
        showItemButton.onClick.RemoveAllListeners();
        StopAllCoroutines();
        FloatingGUI.Hide(gameObject);

        waitButton.onClick.RemoveAllListeners();
        noButton.onClick.RemoveAllListeners();
    }

    public static void Show(EntityCitizen entity)
    {
        var mobsInterface = Mimenia.SDK.GUI.GUIManager.Instance.GetWindow<UIMobsInterface>();
        mobsInterface.Open();
        // Init runs only if the window actually opened.
        if (mobsInterface.IsOpened)
        {
            mobsInterface.Init(entity);
        }
    }

    public override bool Open(Mimenia.SDK.Entities.EntityBase _entity)
    {
        var entity = _entity as EntityNPC;
        if (entity == null || entity.Quest == null)
        {
            return false;
        }

        // The NPC is stopped before the window opens and stays stopped if opening fails.
        entity.MoveStop();

        if (Open())
        {
            Init(entity);
            return true;
        }
        return false;
    }

    private void Init(EntityNPC entity)
    {
        _entityCustomer = entity;
        var active = true;
        var ready = true;
        if (_entityCustomer.Quest != null)
        {
            ready = _entityCustomer.Quest.ready;
            // The task list counts as active when the quest is ready or can be skipped; this
            // mirrors the check in TrySell.
            active = ready || _entityCustomer.Quest.IsSkipable;
        }

        bonusText.transform.parent.gameObject.SetActive(false);
        needs.SetActive(true);
        rewardItems.gameObject.SetActive(true);
        // The reject button appears only for a missing or skipable quest.
        noButton.gameObject.SetActive(_entityCustomer.Quest == null || _entityCustomer.Quest.IsSkipable);
        bubbleText.text = Language.Get("mob_rewards");
        StopAllCoroutines();
        
        StartCoroutine(InitTask(entity.Quest.tasks, active));
        // A positive quest time is shown through SecToTime; zero or less hides the timer.
        if (entity.Quest.time > 0)
        {
            timeText.text = Mimenia.SDK.Tools.Clocks.SecToTime(entity.Quest.time);
            timeText.gameObject.SetActive(true);
        }
        else
        {
            timeText.gameObject.SetActive(false);
        }

        StartCoroutine(InitReward(entity.Quest.rewards));
        entity.MoveStop();
    }

    private IEnumerator InitReward(IList<QuestReward> rewards)
    {
        rewardItems.Clear();
        //инициализируем список
        int i = 0;
        foreach (var reward in rewards)
        {
            // Hidden rewards are skipped and i advances only for visible ones, so the list stays
            // packed. Rewards visible, hidden, visible fill elements 0 and 1.
            if (reward.visibility != QuestRewardVisibility.Hidden)
            {
                ItemPrefab ti = (ItemPrefab)rewardItems.getElement(i, true);
                ti.Init(reward.itemID, reward.itemCount.ToString());
                i++;
            }
        }
        // Waits one frame after filling the rewards before showing the customer's model.
        yield return null;
        ShowMob(_entityCustomer.EntityData.prefab);
    }
}
