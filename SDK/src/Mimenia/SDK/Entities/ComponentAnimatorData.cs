/*
 * Carries an entity's animator calls across view lifetimes. Bools are recorded and replayed on the
 * next view's Animator. Triggers, state switches and timing queries act only while a view with an
 * Animator exists; otherwise they are dropped or return zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    // Drives the Animator of the entity's view; bools set without a view are applied when one appears.
    public class ComponentAnimatorData : EntityComponentData
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Animator animator;

        public ComponentAnimatorData(EntityBase _entity) : base(_entity)
        {
        }

        public override void OnViewCreate(EntityView _view)
        {
            // The first Animator on the view or its children is used; without one, bools are still
            // recorded but nothing else happens.
            animator = _view.GetComponentInChildren<Animator>();
            if (animator == null) return;
            foreach (var pair in bools) animator.SetBool(pair.Key, pair.Value);
        }

        public override void OnViewDestroy()
        {
            animator = null;
        }

        public void SetBool(string _name, bool _value)
        {
            bools[_name] = _value;
            if (animator != null) animator.SetBool(_name, _value);
        }

        public void SetTrigger(string _name)
        {
            if (animator != null) animator.SetTrigger(_name);
        }

        public void ResetTrigger(string _name)
        {
            if (animator != null) animator.ResetTrigger(_name);
        }

        public void SwitchToState(string _state)
        {
            // The 0.1 is CrossFade's normalised transition duration, a tenth of the target state's
            // length.
            if (animator != null) animator.CrossFade(_state, 0.1f);
        }

        public float AnimationLength => animator != null ? animator.GetCurrentAnimatorStateInfo(0).length : 0f;

        // seconds until the current loop of the clip ends
        public float TimeTillAnimationEnd
        {
            get
            {
                if (animator == null) return 0f;
                var info = animator.GetCurrentAnimatorStateInfo(0);
                // Example: a 2 second clip at normalizedTime 3.25 is a quarter through its fourth
                // loop, leaving 2 * 0.75 = 1.5 seconds.
                return info.length * (1f - Mathf.Repeat(info.normalizedTime, 1f));
            }
        }
    }
}
