using System;
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Entity that makes items from recipes through its job queue; a tap collects finished drops.
    /// </summary>
    [RequireComponent(typeof(ComponentMapObject))]
    [RequireComponent(typeof(ComponentJobQueue))]
    public class EntityProducer : EntityBase
    {
        protected ComponentJobQueueData jobs;
        protected ComponentMapObjectData map;
        protected ComponentAnimatorData anim;
        /// <summary>Set before base.Init to leave the animator data unused.</summary>
        protected bool UseAnimator = true;

        public event Action<EntityProducer> OnReady;
        public event Action<EntityProducer> OnCollect;

        protected override void Init()
        {
            base.Init();
            jobs = GetData<ComponentJobQueueData>();
            map = GetData<ComponentMapObjectData>();
            if (UseAnimator) anim = GetData<ComponentAnimatorData>();
            jobs.OnJobDone += JobDone;
            map.OnSelectFirst += _isCurrent => _isCurrent && jobs.GotDrop() && TryCollect();
        }

        private void JobDone(EntityJob _job)
        {
            if (anim != null) anim.SetBool("IsReady", true);
            OnReady.Execute(this);
        }

        /// <summary>Gives the finished drops to the player.</summary>
        public bool TryCollect()
        {
            if (!jobs.GotDrop() || !jobs.ClaimDropAll()) return false;
            if (anim != null) anim.SetBool("IsReady", false);
            OnCollect.Execute(this);
            return true;
        }

        /// <summary>Starts the first (default) recipe.</summary>
        public bool StartJob()
        {
            return StartJob(jobs.Settings.RecipeList.First());
        }

        /// <summary>Takes the recipe's components from the player and queues the job.</summary>
        public virtual bool StartJob(ItemCraftData _recipe)
        {
            if (_recipe == null || jobs.IsFull) return false;
            if (_recipe.Components != null && _recipe.Components.Count > 0
                && !Player.Items.RemoveItems(_recipe.Components, ViewGameObject, "produce"))
                return false;
            return jobs.AddJob(_recipe) != null;
        }

        public virtual bool StartJob(ItemData _item)
        {
            return _item != null && StartJob(jobs.Settings.GetRecipe(_item.id));
        }
    }
}
