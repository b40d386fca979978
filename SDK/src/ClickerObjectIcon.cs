/*
 * Clicker object shown as the sprite icon from its Info. Its collect replaces the base one with a
 * short growing pop and a puff. It then returns the object to the "clickers" pool after a tenth of
 * a second, without calling the base collect.
 */
using UnityEngine;
using DarkTonic.MasterAudio;



public class ClickerObjectIcon : ClickerObject
{

    [SerializeField]
    private SpriteRenderer image;


    protected override void OnInit()
    {
        base.OnInit();

        image.sprite = Info.Icon;
    }


    protected override void Reset()
    {
        base.Reset();

        cldr.size = new Vector3(1f, 1f, .1f);

        // Adds a Billboard only when none exists on the object or its children.
        if (!(bool)GetComponentInChildren<Billboard>())
            gameObject.AddComponent<Billboard>();

        image = GetComponentInChildren<SpriteRenderer>() ?? gameObject.AddComponent<SpriteRenderer>();
    }


    protected override void OnCollected()
    {
        IsClickable = false;

        var dir = transform.localScale.x > 0 ? 1f : -1f;

        TweenScaleMulti.Begin(gameObject, 0.08f, transform.localScale, new Vector3[] {
            new Vector3(dir, 1f, 1f),
            new Vector3(dir * 1.2f, 0.9f, 1.2f),
            new Vector3(dir * 1.15f, 1.15f, 1.15f),
            new Vector3(dir * 1.3f, 1.3f, 1.3f)
        });
        this.CallTimeout(PlayPuff, 0.08f);
        PoolManager.Pools["clickers"].Despawn(transform, .1f);
    }
}
