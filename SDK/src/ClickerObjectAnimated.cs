/*
 * Clicker object that drives either an Animator or a skeleton animation found on its children.
 * Init plays SpawnAnims when it is non-empty. While the object is enabled and has idle names, a
 * coroutine waits a random time within AnimationChangeTimer and then plays a random idle name.
 * Collecting stops that loop, plays a random click name and hands the base collect to CallTimeout
 * with DestroyTimeout. With neither animator present, the base collect runs at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



[ExecuteInEditMode]
public class ClickerObjectAnimated : ClickerObject
{

    [HideInInspector]
    [SerializeField]
    private Animator mechanim;
    [HideInInspector]
    [SerializeField]
    private SkeletonAnimation spine;

    [Tooltip("Время ожидания между сменами анимаций простоя. Нахоидтся случайное значение в указанном промежутке.")]
    public FloatPair AnimationChangeTimer = new FloatPair(3f, 5f);
    public string SpawnAnims = string.Empty;
    public string[] IdleAnims = new string[] { "Idle" };
    public string[] ClickAnims = new string[] { "Click" };

    [Tooltip("Время перед уничтожением сущности после клика на неё")]
    public float DestroyTimeout = 1f;


    protected override void Awake()
    {
        base.Awake();

        // Children are searched only when neither reference was serialized, so links cached by
        // Reset are kept.
        if (mechanim == null && spine == null)
        {
            mechanim = GetComponentInChildren<Animator>();
            spine = GetComponentInChildren<SkeletonAnimation>();
        }
    }

    protected override void OnInit()
    {
        base.OnInit();

        // An empty SpawnAnims means no spawn animation plays.
        if (mechanim != null && SpawnAnims != string.Empty)
        {
            mechanim.Play(SpawnAnims);
        }

        if (spine != null && SpawnAnims != string.Empty)
        {
            spine.AnimationName = SpawnAnims;
        }
    }

    protected override void OnCollected()
    {
        IsClickable = false;
        // Stops the idle loop so it can't replace the click animation during the delay.
        StopAllCoroutines();

        if (mechanim != null)
        {
            // An empty ClickAnims keeps the current animation but still delays the base collect.
            if (ClickAnims.Length > 0)
                mechanim.Play(ClickAnims.GetRandom());

            this.CallTimeout(base.OnCollected, DestroyTimeout);
        }
        else if (spine != null)
        {
            if (ClickAnims.Length > 0)
                spine.AnimationName = ClickAnims.GetRandom();
            spine.Update();
            this.CallTimeout(base.OnCollected, DestroyTimeout);
        }
        else
            base.OnCollected();
    }


    private IEnumerator Animator()
    {
        yield return new WaitForEndOfFrame();

        // This loop ends only through StopAllCoroutines, which runs in OnCollected or OnDisable.
        while (true)
        {
            // The float overload of Random.Range includes both ends; the default pair (3, 5) gives
            // a wait of 3 to 5 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(AnimationChangeTimer.Left, AnimationChangeTimer.Right));

            if (mechanim != null)
                mechanim.Play(IdleAnims.GetRandom());

            if (spine != null)
            {
                spine.AnimationName = IdleAnims.GetRandom();
                spine.Update();
            }
        }
    }


    protected override void OnEnable()
    {
        base.OnEnable();

        // An empty IdleAnims starts no idle loop.
        if (IdleAnims.Length > 0)
            StartCoroutine(Animator());
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        StopAllCoroutines();
    }


    /// <summary>
    /// Editor reset hook that caches whichever animator kinds exist, so Awake needn't search for
    /// them.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();

        mechanim = GetComponentInChildren<Animator>();
        spine = GetComponentInChildren<SkeletonAnimation>();
    }

}
