/*
 * Base for tappable objects. It puts the object on the clicker layer, ties the collider's enabled
 * state to IsClickable and supplies the spawn and collect effects. OnInit blocks clicks and pops
 * the scale up from zero with a slight overshoot, then unblocks clicks when the tween finishes.
 * OnCollected squashes and shrinks the object, plays a particle puff at half a second, and returns
 * the object to the "clickers" pool or destroys it after one second.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using DarkTonic.MasterAudio;
using Mimenia.SDK;


[AddComponentMenu("Clickers/Object Base")]
public class ClickerObjectBase : MonoBehaviour
{

    [SerializeField]
    protected BoxCollider cldr;

    protected Vector3 initialScale = Vector3.one;
    private bool isClickable = true;

    /// <summary>
    /// Setting this also toggles the collider, so a non-clickable object stops receiving hits.
    /// </summary>
    protected bool IsClickable
    {
        get { return isClickable; }
        set { 
            isClickable = value;

            if (cldr != null)
                cldr.enabled = value;
        }
    }


    protected virtual void Awake()
    {
        gameObject.layer = LayersManager.clickerLayer;

        initialScale = transform.localScale;

        if (cldr != null)
            cldr.enabled = isClickable;          
    }


    public virtual void Init()
    {
        OnInit();
    }

    protected virtual void OnInit()
    {
        IsClickable = false;

        var tween = TweenScaleMulti.Begin(gameObject, 0.3f, initialScale, new Vector3[] { Vector3.zero, Vector3.one * 1.1f, Vector3.one });
        tween.onFinished.Add(new EventDelegate(() =>
        {
            IsClickable = true;
        }));
    }

    protected virtual void OnCollected()
    {
        IsClickable = false;

        // Keeps a mirrored object (negative X scale) facing the same way through the squash
        // keyframes.
        var dir = transform.localScale.x > 0 ? 1f : -1f;

        TweenScaleMulti.Begin(gameObject, 0.5f, transform.localScale, new Vector3[] {
            new Vector3(dir, 1f, 1f),
            new Vector3(dir * 1.2f, 0.9f, 1.2f),
            new Vector3(dir * 1.15f, .95f, 1.15f),
            new Vector3(dir * 1.1f, 1.1f, 1.1f),
            new Vector3(dir, 1f, 1f),
            Vector3.zero
        });
        this.CallTimeout(PlayPuff, 0.5f);

        var pool = PoolManager.Pools["clickers"];

        // Objects that weren't spawned from the pool are destroyed instead; both paths wait one
        // second so the tween and the puff can finish.
        if (pool.IsSpawned(transform))
            pool.Despawn(transform, 1f);
        else
            Destroy(gameObject, 1f);
    }

    public void Despawn()
    {
        var pool = PoolManager.Pools["clickers"];
        if (pool.IsSpawned(transform))
            pool.Despawn(transform);
        else
            Destroy(gameObject);
    }


    protected void PlayPuff()
    {
        PlayPuff(transform.position);
    }

    /// <summary>
    /// Spawns the named effect from the "particles" pool at the position and restarts every
    /// particle system under it, inactive ones included. The effect goes back to the pool after
    /// four seconds.
    /// </summary>
    public static Transform PlayPuff(Vector3 _position, string _effectName = "Puff")
    {
        var pool = PoolManager.Pools["particles"];
        var t = pool.Spawn(_effectName);
        t.transform.position = _position;

        foreach (var part in t.GetComponentsInChildren<ParticleSystem>(true))
        {
            part.Play();
        }

        pool.Despawn(t, 4f);

        return t;
    }


    protected virtual void Reset()
    {
        // Reuses a child box collider or adds one; making it a trigger stops it from colliding
        // physically.
        cldr = GetComponentInChildren<BoxCollider>() ?? gameObject.AddComponent<BoxCollider>();

        cldr.isTrigger = true;
    }

}
