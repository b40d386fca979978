using Mimenia.SDK.Entities;
using UnityEngine;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// Factory window: the recipes to drag onto the building, its production queue (TaskPanel)
	/// and its finished goods (DropPanel), redrawn when a job is added or one is ready.
	/// </summary>
	public class UIFactory : UIProduceInterface
	{
		[SerializeField]
		private TaskPanel taskPanel;
		[SerializeField]
		private DropPanel dropPanel;

		private EntityProducer producer;

		public override bool Open(EntityBase _entity)
		{
			if (_entity == null || _entity.GetData<ComponentJobQueueData>() == null || !base.Open(_entity))
			{
				return false;
			}
			producer = _entity as EntityProducer;
			if (producer != null)
			{
				producer.OnReady += OnProducerChanged;
				producer.OnCollect += OnProducerChanged;
			}
			taskPanel.Open();
			Refresh();
			return true;
		}

		public override void OnClose()
		{
			if (producer != null)
			{
				producer.OnReady -= OnProducerChanged;
				producer.OnCollect -= OnProducerChanged;
				producer = null;
			}
			taskPanel.Close();
			base.OnClose();
		}

		protected override bool DragHandle(GameObject _mouseObject, int _reciepeId)
		{
			if (!base.DragHandle(_mouseObject, _reciepeId))
			{
				return false;
			}
			Refresh();
			return true;
		}

		private void OnProducerChanged(EntityProducer _producer)
		{
			Refresh();
		}

		private void Refresh()
		{
			if (IsOpened && targetJob != null)
			{
				taskPanel.Init(targetJob);
				dropPanel.Init(targetJob);
			}
		}
	}
}
