/*
 * Ties a job queue to taps and animation. A finished job sets the animator's IsReady flag and
 * raises OnReady, and the first tap on the current selection collects drops. Starting a job
 * charges the recipe's components before queueing.
 */
using System;
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    // Makes items from recipes through its job queue; a tap collects the drops.
    [RequireComponent(typeof(ComponentJobQueue))]
    public class EntityProducer : EntityBase
    {
        protected ComponentJobQueueData jobs;
        protected ComponentMapObjectData map;
        protected ComponentAnimatorData anim;
        protected bool UseAnimator = true; // set before base.Init; false: the subclass drives the animator

        public event Action<EntityProducer> OnReady;
        public event Action<EntityProducer> OnCollect;

        protected override void Init()
        {
            base.Init();
            jobs = GetData<ComponentJobQueueData>();
            map = GetData<ComponentMapObjectData>();
            anim = GetData<ComponentAnimatorData>();
            jobs.OnJobDone += _job =>
            {
                if (UseAnimator && anim != null) anim.SetBool("IsReady", true);
                OnReady.Execute(this);
            };
            // Returns true only when this tap actually collected; the && chain stops at the first
            // false.
            map.OnSelectFirst += _isCurrent => _isCurrent && jobs.GotDrop() && TryCollect();
        }

        public bool TryCollect()
        {
            // A refused claim keeps IsReady set and raises no event.
            if (!jobs.GotDrop() || !jobs.ClaimDropAll()) return false;
            if (UseAnimator && anim != null) anim.SetBool("IsReady", false);
            OnCollect.Execute(this);
            return true;
        }

        // the default (first) recipe
        public bool StartJob()
        {
            return StartJob(jobs.Settings.RecipeList.First());
        }

        // takes the recipe's components from the player and queues the job
        public virtual bool StartJob(ItemCraftData _recipe)
        {
            if (_recipe == null || jobs.IsFull) return false;
            // Components are taken before queueing. The null and IsFull checks above keep AddJob
            // from refusing after payment. A recipe with no components is free.
            if (_recipe.Components.Count > 0 && !Player.Items.RemoveItems(_recipe.Components, ViewGameObject, "produce")) return false;
            return jobs.AddJob(_recipe) != null;
        }

        public virtual bool StartJob(ItemData _item)
        {
            return StartJob(jobs.Settings.GetRecipe(_item.id));
        }
    }
}
