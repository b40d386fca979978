using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A broken building: from UnlockLevel a tap pays RepairPrice and starts a RepairTime timer;
    /// the first tap after the timer ends the repair (OnFinalClick). IsRepairing stays true from
    /// the start of the repair until that tap.
    /// </summary>
    [RequireComponent(typeof(ComponentMapObject))]
    public class EntityRepairable : EntityBase
    {
        public int UnlockLevel = 1;
        public ItemLight[] RepairPrice = new ItemLight[0];
        public int RepairTime = 60;

        private bool repaired;
        private long repairEnd;

        public event Action OnFinalClick;

        public bool IsRepaired { get { return repaired || (repairEnd > 0 && Clocks.time >= repairEnd); } }
        public bool IsRepairing { get { return !repaired && repairEnd > 0; } }

        public int GetUnlockLevel()
        {
            return UnlockLevel;
        }

        protected override void Init()
        {
            base.Init();
            var map = GetData<ComponentMapObjectData>();
            map.IsDraggable = false;
            map.OnSelectFirst += OnTap;
        }

        private bool OnTap(bool _isCurrent)
        {
            if (repaired || !_isCurrent) return false;
            if (Player.level < UnlockLevel)
            {
                SoaringText.instance.Init(UnlockLevel, 1f);
                return true;
            }
            if (repairEnd <= 0)
            {
                StartRepair();
            }
            else if (Clocks.time < repairEnd)
            {
                SoaringText.instance.Init(Clocks.SecToTime(repairEnd - Clocks.time));
            }
            else
            {
                repaired = true;
                repairEnd = 0;
                OnFinalClick.Execute();
            }
            return true;
        }

        public void StartRepair()
        {
            if (repaired || repairEnd > 0) return;
            Payment.Pay(new List<Item>(ItemLight.AsItems(RepairPrice)), () =>
            {
                if (!repaired && repairEnd <= 0) repairEnd = Clocks.time + RepairTime;
            }, null, ViewGameObject, "repair");
        }

        public override JsonObject Serialize()
        {
            var res = base.Serialize();
            if (repaired) res["rp"] = true;
            if (repairEnd > 0) res["re"] = repairEnd;
            return res;
        }

        public override void Deserialize(JsonObject _data)
        {
            base.Deserialize(_data);
            repaired = _data.Get("rp", false);
            repairEnd = _data.Get("re", 0L);
        }
    }
}
