namespace Mimenia.SDK.Entities
{
    // A producer that works on its own: the default recipe starts again after every collect.
    public class EntityBusiness : EntityProducer
    {
        protected override void Init()
        {
            base.Init();
            OnCollect += _producer => StartJob();
        }

        public override void Start()
        {
            base.Start();
            if (!jobs.GotJob() && !jobs.GotDrop()) StartJob();
        }
    }
}
