/*
 * A port runs a cargo ship cycle. Generate fills BoxCount requests, each from a quest made by the
 * request generator task. When all of them are complete, TrySendShip sends the ship and sets
 * NextArriveTime from a cooldown that grows with SendCount. A coroutine on the view polls once a
 * second until that time, then summons the ship, whose return calls ShipReturn. Selecting the port
 * then collects the rewards, and new requests are generated two seconds later. The port also
 * reports remaining flight time as a push message and saves requests, send count and arrival time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using static Mimenia.SDK.Plugins.PushNotifications;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;
using Debug = UnityEngine.Debug;
using ISender = Mimenia.SDK.Plugins.PushNotifications.ISender;

[RequireComponent(typeof(ComponentMapObject))]
public class EntityPort : EntityBase, ISender
{
    public event Action OnGenerate;
    public event Action<Request> OnRequestComplete;
    public event Action OnShipSend;
    public event Action OnGotReward;
    public event Action OnRewardTaken;

    private Item[] price;

    /// <summary>
    /// C is SendCount: C = 1 gives 120 seconds, C = 3 gives 240, and from C = 299 on the value
    /// stays at the 18000 cap.
    /// </summary>
    [ExpressionArgument("C", 0, "Суммарное количество отправленных кораблей")]
    [SerializeField]
    Expression cooldown = new Expression("min( 60 + C * 60, 18000)");

    public int Level = 1;
    [SerializeField] private ItemLight[] _price = new ItemLight[0];
    public Item[] Price
    {
        get
        {
            // Built once from _price on first read and cached, so later changes to _price are not
            // seen.
            if (price == null)
            {
                price = new Item[_price.Length];
                for (int i = _price.Length-1;i>=0;i--)
                    price[i] = _price[i].AsItem;
            }
            return price;
        }
    }
    public int BoxCount = 3;

    [Header("Tasks")]
    [Id(typeof(TaskDatabase))]
    [SerializeField] private int requestGenerator;

    /// <summary>
    /// Not serialized by Unity; these are saved through Serialize under "s" and "a".
    /// </summary>
    [NonSerialized] public int SendCount;
    [NonSerialized] public long NextArriveTime;

    public  TaskData RequestGenerator { get { return TaskDatabase.instance[requestGenerator]; } }

    public Request[] Requests = new Request[0];


    public int Cooldown
    {
        get { return cooldown.EvaluateToInt(new Expression.Arg("C", SendCount)); }
    }

    /// <summary>
    /// Показывает через сколько вернется самолет
    /// </summary>
    public int SecondsTillArrival
    {
        // Zero when no arrival is pending or it has passed; for example NextArriveTime 1000 at
        // time 940 gives 60.
        get { return NextArriveTime > 0 ? Mathf.Max(0,(int) (NextArriveTime - Clocks.time)) : 0; }
    }

    public FlyingShip Ship { get; private set; }

    protected override void Init()
    {
		base.Init();
		var map = GetData<ComponentMapObjectData>();
		map.IsDraggable = false;
		// Selection is routed to OnSelect, whose return value tells the map whether the tap was
		// handled.
		map.OnSelectFirst += OnSelect;
	}

    private bool _isFirst;

    private bool isCollected;
    public bool OnSelect( bool isCurrent )
    {

        if ( !isCurrent )
            return false;

        // A port above the player's level only shows the required level and does not handle the
        // tap.
        if ( Level > Player.level )
        {
            SoaringText.instance.Init(Level,1);
            return false;
        }
        // With the ship at the port, rewards are taken only on the first run or when every request
        // is complete; otherwise the tap is not handled.
        if ( Ship.available )
        {
            if (_isFirst || IsAllCompleted())
            {
                TakeRewards();
                return true;
            }
            
        }
        else
        {
            // With the ship away, an overdue or negative arrival time shows the "ship_back" text,
            // otherwise the speed-up window opens; the tap counts as handled either way.
            if ( NextArriveTime < 0 || NextArriveTime < Clocks.time )
            {
                SoaringText.instance.Init(Language.Get("ship_back"));
            }
                else
                    GUIManager.Instance.OpenWindow<UISpeedUpShip>();
            return true;
        }
        return false;
    }

    public bool IsAvailible { get { return Level <= Player.level; } }

    public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
    {
        base.Destroy( _isClearing, _removeViewObject );
    }

    public bool HaveCompleteQuests()
    {
        foreach ( Request q in Requests )
            if ( q.IsComplete )
                return true;
        return false;
    }

    public bool TakeRewards()
    {
        // isCollected blocks a second collection until ShipReturn clears it.
        if (isCollected)
            return  false;
        
        List<Item> rewards = new List<Item>();
        // On the first run the controller's FirstReward replaces the request item rewards, though
        // experience is still summed from the requests below.
        if ( _isFirst )
        {
            rewards.AddRange( DeskShipController.Instance.FirstReward );
            _isFirst = false;
        }
        else
            foreach ( Request q in Requests )
            {
                PlayerItems.AddItemsToListWithoutDuplicates( q.Rewards, rewards );
            }

        // Capacity is checked before experience is added; on failure the storage window opens,
        // nothing is granted and isCollected stays false.
        if (!Player.Items.CanAddItems(rewards, ProcessMethod.Reject))
        {
            UIExtendStorageInterface.Show();
            return false;
        }
        // Experience from all requests is summed into one item that starts at zero; for example
        // 10, 15 and 20 give 45.
        Item expR = new Item( Player.Items.Experience.id, 0 );        
        foreach ( Request q in Requests )
        {
            if ( q != null )
                expR += q.ExpReward;
        }
        rewards.Add( expR );
        // Added with NoCheck because capacity was checked above, dropping from the ship object.
        Player.Items.AddItems(rewards, Ship.gameObject, ProcessMethod.NoCheck, DisplayType.Drop );

        isCollected = true;
        OnRewardTaken.Execute();
        // The coroutine runs on the DeskShipController instance, and after two seconds it
        // generates new requests and raises OnGotReward.
        DeskShipController.Instance.StartCoroutine(WaitAndGenerate());
        
        return true;
    }

    private IEnumerator WaitAndGenerate()
    {
        yield return new WaitForSeconds(2f);
        Generate();
        OnGotReward.Execute();
    }

    public void ForceStart()
    {
        Ship.StartShip();
        // Marks the first run so the next collection pays FirstReward.
        _isFirst = true;
    }

    public bool IsAllCompleted()
    {
        foreach ( Request q in Requests )
            if ( !q.IsComplete )
                return false;
        return true;
    }

    public void Generate()
    {
        // A locked port keeps its old requests; otherwise NextArriveTime is reset so SendShip can
        // send again.
        if( !IsAvailible)
            return;
        NextArriveTime = 0;
        Requests = new Request[ BoxCount ];
        for ( int i = 0; i < Requests.Length; i++ )
        {
            QuestInfo quest = Player.Tasks.AddQuest(RequestGenerator);
            Requests[ i ] = new Request( quest );
        }

        OnGenerate.Execute();
    }

    public bool TrySendShip()
    {
        foreach ( Request q in Requests )
            if ( !q.IsComplete )
                return false;
        return SendShip();
    }
    
    private bool SendShip()
    {
        // Sending is refused while an arrival time is still set, which lasts until Generate resets
        // it.
        if ( NextArriveTime > 0 )
            return false;
        // SendCount rises before Cooldown is read, so the first send uses C = 1 and takes 120
        // seconds.
        SendCount++;
        NextArriveTime = Clocks.time + Cooldown;
        Ship.ReturnTime = NextArriveTime;
        Ship.Send(null);
        OnShipSend.Execute();
        StartWaitTimer();
        soundRoutine = Ship.StartCoroutine(PlaySound());
       return true;
    }
    /// <summary>
    /// Ускоряет полет самолета, возвращает true если полет был ускорен
    /// </summary>
    public bool SpeedUp()
    {
        // Only a ship that still has time left can be sped up.
        if ( SecondsTillArrival <= 0 )
            return false;
        // Setting the arrival time to now lets SecondsTillArrival and the wait loop see the ship
        // as arrived; ShipReturn runs as the speed-up callback.
        NextArriveTime = Clocks.time;
        if ( Ship != null )
            Ship.SpeedUp(ShipReturn);
        
        StopWaitTimer();
        Ship.StopCoroutine(ref soundRoutine);
        AudioController.Stop("car_engine");
        return true;
    }

    Coroutine waitRoutine;
    Coroutine soundRoutine;
    private void StopWaitTimer()
    {
        // The routine is stopped only while the view exists, but the reference is cleared in any
        // case.
        if (waitRoutine != null && ViewObject!=null)
            ViewObject.StopCoroutine( waitRoutine );
        waitRoutine = null;
    }

    private IEnumerator PlaySound()
    {
        AudioController.Play("car_engine");
        yield return new WaitForSeconds(8f);
        AudioController.Stop("car_engine");
    }

    private void StartWaitTimer()
    {
        if (ViewObject==null)
            return;
        // Restarting replaces any running wait so only one poll loop exists.
        if ( waitRoutine != null )
            ViewObject.StopCoroutine(waitRoutine);
        waitRoutine = ViewObject.StartCoroutine(RWaitForTime());
    }

    IEnumerator RWaitForTime()
    {
        // Waits one frame, then checks the clock once a second until NextArriveTime and summons
        // the ship with ShipReturn as callback.
        yield return null;
        WaitForSeconds waiter = new WaitForSeconds( 1f );
        while ( Clocks.time < NextArriveTime )
            yield return waiter;
        
        waitRoutine = null;
        Ship.Summon(ShipReturn, 0);
    }


    protected override void OnViewEnable()
    {
        base.OnViewEnable();
        // The ship is looked up in the view's children each time the view is enabled, and
        // OnGotReward is hooked to stop its reward effect.
        Ship = ViewObject.GetComponentInChildren<FlyingShip>();
        
        OnGotReward += Ship.StopRewardEffect;
        if (IsAvailible)
        {
            // An unlocked port whose arrival time has passed, including the zero of a ship never
            // sent, brings the ship back at once; otherwise the wait timer resumes.
            if (Clocks.time > NextArriveTime)
            {
                Ship.SpeedUp(ShipReturn);
            }
            else
            {
                StartWaitTimer();
            }
        }
    }

    public void ShipReturn()
    {
        // Reopens collection; the reward effect plays if any request is complete, and the horn
        // only when Player.Active.IsCurrent() holds.
        isCollected = false;
        if (HaveCompleteQuests())
        {
            if(Player.Active.IsCurrent())
                AudioController.Play("CadillacHorn");
            Ship.PlayRewardEffect();
        }
        
        if(OnShipReturn!=null)
            OnShipReturn();
    }

    /// <summary>
    /// A plain delegate field rather than an event, invoked at the end of ShipReturn.
    /// </summary>
    public Action OnShipReturn;


    protected override void OnViewDisable()
    {
        // Unhooked before Ship is cleared, matching the subscription in OnViewEnable.
        OnGotReward -= Ship.StopRewardEffect;
        Ship = null;
        StopWaitTimer();
    }

    public override JsonObject Serialize()
    {
        var res = base.Serialize();
       
        JsonArray arr = new JsonArray( Requests.Length );
        
        foreach ( Request q in Requests )
            arr.Add( q.Serialize() );
        
        res["r"] = arr;
        res["s"] = SendCount;
         
        // "a" is written only while an arrival is pending; Deserialize reads a missing key as 0.
        if ( NextArriveTime > 0 )
            res["a"] = NextArriveTime;
        return res;
    }

    public override void Deserialize(JsonObject _data)
    {
        base.Deserialize(_data);
        NextArriveTime = JSONHelper.Get( _data, "a", 0L );
        SendCount = JSONHelper.Get( _data, "s", 0 );
        JsonArray arr = JSONHelper.Get( _data, "r", null as JsonArray );
        
        // Saved requests are restored in order; without an "r" array the port starts empty and
        // generates a fresh set.
        if (arr != null)
        {
            Requests = new Request[arr.Count];
            for (int i = arr.Count - 1; i >= 0; i--)
                Requests[i] = new Request((JsonObject) arr[i]);
        }
        else
        {
            Requests= new Request[0];
            Generate();
        }

    }

    public Message PushMessage()
    {
        // Gives a "port" message with the seconds left while the ship is away, and null otherwise.
        var time = SecondsTillArrival;
        if ( SecondsTillArrival > 0)
            return new Message("port", time, "NOTIF_PORT");

        return null;
    }
    
    /// <summary>
    /// One delivery box: the required item, a completion flag, item rewards, experience kept apart
    /// as ExpReward, and the quest it came from.
    /// </summary>
    public class Request : ISerializable<JsonObject>
    {
        public Item Item;
        public bool IsComplete;
        
        public short ExpReward = 0;
        public Item[] Rewards;
        public QuestInfo BaseQuest;

        public Request( QuestInfo _quest )
        {
            // Only the first task's item is kept; extra tasks just log a warning.
            if ( _quest.tasks.Count > 1 )
                Debug.LogWarning( "Train got a task with " + _quest.tasks.Count +" requests. Only first item saved." );
            
            Item = _quest.tasks.First().Item;
            
            BaseQuest = _quest;
            
            List<Item> rewards = new List<Item>( _quest.rewards.Count );
            foreach ( QuestReward reward in _quest.rewards )
            {
                // The experience reward is stored as a short so TakeRewards can sum it, and all
                // other rewards become Rewards.
                if ( reward.Item.id == ItemDatabase.instance.expId )
                    ExpReward = (short)reward.itemCount;
                else
                    rewards.Add( reward.Item );
            }
            Rewards = rewards.ToArray();

        }

        public Request( JsonObject _data )
        {
            Deserialize( _data );
        }
        
        public JsonObject Serialize()
        {
            JsonObject res = new JsonObject();
            res["i"] = Item.Serialize();
            // "c" is written only when complete, and a missing key reads back as false.
            if (IsComplete)
                res["c"] = true;

            res["e"] = ExpReward;
            
            JsonArray jRewards = new JsonArray( Rewards.Length );
            
            for ( int i = 0; i < Rewards.Length; i++ )
                jRewards.Add( Rewards[ i ].Serialize() );
            
            res["r"] = jRewards;

            res["q"] = BaseQuest.Serialize();
            return res;
        }

        public void Deserialize(JsonObject _data)
        {
            Item = new Item( JSONHelper.Get( _data, "i", null as JsonObject ) );
            IsComplete = JSONHelper.Get( _data, "c", false );
            ExpReward = JSONHelper.Get( _data, "e", (short) 0 );
            
            JsonArray jRewards = JSONHelper.Get( _data, "r", null as JsonArray );
            if ( jRewards != null )
            {
                Rewards = new Item[ jRewards.Count ];
            
                for ( int i = jRewards.Count - 1; i >= 0; i-- )
                    Rewards[ i ] = new Item( (JsonObject)jRewards[ i ] );
            }
            else
                Rewards = new Item[0];
            // The quest is rebuilt, empty when "q" is absent, forced to the Boat type, and
            // registered with the current player's tasks on every load.
            BaseQuest = new QuestInfo();
            if (_data.ContainsKey("q"))
            BaseQuest.Deserialize( JSONHelper.Get( _data, "q", null as JsonObject ) );
            BaseQuest.type = QuestType.Boat;
            Player.Current.Tasks.AddQuest( BaseQuest );
        }
    }


}
