/*
 * Holds one clearable piece's remaining Life and ClearState. On each state change it plays the
 * Animator state of the same name, if one exists, and notifies its owner through OnStateChanged.
 */
#pragma warning disable 1591
using System;
using Mimenia.SDK.Items;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ClearableObjectItem : MonoBehaviour {
    /// <summary>
    /// The order matters: the owner and the UI compare states numerically and treat ClearingEnd and
    /// later as cleared.
    /// </summary>
    public enum ClearState : byte {
        Uncleared,
        Clearing,
        ClearingEnd,
        Cleared
    }

    public event Action<ClearableObjectItem, ClearState, ClearState> OnStateChanged;

    [SerializeField, HideInInspector]
    private Animator anims;

    [HideInInspector]
    public ClearableObject Owner;

    [HideInInspector]
    public Collider Collider;


    public float DamagePerSecond = 1f;
    public float Life;

    private ClearState state;
    public ClearState State {
        get {
            return state;
        }
        set {
            // Setting the same state again neither plays an animation nor raises the event.
            if (state == value) {
                return;
            }
            var wasState = state;
            state = value;
            var animationName = state.ToString();
            if (anims.HasState(0, Animator.StringToHash(animationName))) {
                anims.Play(animationName);
            }
            OnStateChanged.Execute(this, wasState, state);
        }
    }

    private void OnEnable() {
        // The collider stays off until the owner's ClearingBegin turns it on.
        Collider.enabled = false;
    }
}
