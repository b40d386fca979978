using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Drives the Animator of the entity's view. Bool parameters are kept while there is no view
    /// and applied when one appears; triggers and states need the view.
    /// </summary>
    public class ComponentAnimatorData : EntityComponentData
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public ComponentAnimator Settings { get; private set; }
        public Animator Animator { get; private set; }

        public ComponentAnimatorData(EntityBase _entity, ComponentAnimator _settings) : base(_entity)
        {
            Settings = _settings;
        }

        public override void OnViewCreate(EntityView _view)
        {
            Animator = _view.GetComponentInChildren<Animator>();
            if (Animator == null) return;
            foreach (var pair in bools) Animator.SetBool(pair.Key, pair.Value);
        }

        public override void OnViewDestroy()
        {
            Animator = null;
        }

        public void SetBool(string _name, bool _value)
        {
            bools[_name] = _value;
            if (Animator != null) Animator.SetBool(_name, _value);
        }

        public void SetTrigger(string _name)
        {
            if (Animator != null) Animator.SetTrigger(_name);
        }

        public void ResetTrigger(string _name)
        {
            if (Animator != null) Animator.ResetTrigger(_name);
        }

        public void SwitchToState(string _state)
        {
            if (Animator != null) Animator.CrossFade(_state, Settings.FadeTime);
        }

        /// <summary>Length of the current clip, seconds.</summary>
        public float AnimationLength
        {
            get { return Animator != null ? Animator.GetCurrentAnimatorStateInfo(0).length : 0f; }
        }

        /// <summary>Seconds until the current loop of the clip ends.</summary>
        public float TimeTillAnimationEnd
        {
            get
            {
                if (Animator == null) return 0f;
                var info = Animator.GetCurrentAnimatorStateInfo(0);
                return info.length * (1f - Mathf.Repeat(info.normalizedTime, 1f));
            }
        }
    }
}
