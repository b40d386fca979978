/*
 * Clicker object wrapping a wandering Unit. On Init it resets the unit's Animator flags or clears
 * its skeleton animation, then sends it walking inside the spawn box. On collect it stops the
 * walk, plays AnimationName and hands the base collect to CallTimeout with a one-second delay, so
 * the click animation shows before the shrink.
 */
using UnityEngine;

public class ClickerObjectAnimal : ClickerObject
{

    [SerializeField]
    protected Unit animal;
    protected Animator mechanim;
    protected SkeletonAnimation spine;

    public string AnimationName = "Click";

    protected override void Awake()
    {
        base.Awake();

        if (animal == null)
            animal = GetComponentInChildren<Unit>();

        // Requires a Unit assigned in the field or found among the children; otherwise animal is
        // null here.
        mechanim = animal.GetComponentInChildren<Animator>();
        spine = animal.GetComponentInChildren<SkeletonAnimation>();
    }


    protected override void OnInit()
    {
        base.OnInit();

        animal.appearance = animal.appearanceNode.GetComponent<UnitAppearance>();

        if (mechanim != null)
        {
            mechanim.SetBool("IsHungry", false);
            mechanim.SetBool("MoveAlways", true);
        }

        if (spine != null)
        {
            spine.AnimationName = string.Empty;
        }

        // The spawn box's X and Z sizes give the walking extent around its center; its height is
        // not used.
        animal.MoveAroundGlobal(SpawnArea.center, new Vector2(SpawnArea.size.x, SpawnArea.size.z));
    }


    protected override void OnCollected()
    {
        IsClickable = false;

        animal.StopWalking();
        animal.StopAllCoroutines();

        if (mechanim != null)
        {
            mechanim.SetBool("MoveAlways", false);
            mechanim.ResetTrigger("Move");
            mechanim.Play(AnimationName);
            this.CallTimeout(base.OnCollected, 1f);
        }
        else if (spine != null)
        {
            spine.AnimationName = AnimationName;
            spine.Update();
            this.CallTimeout(base.OnCollected, 1f);
        }
        else
            base.OnCollected();
    }

}
