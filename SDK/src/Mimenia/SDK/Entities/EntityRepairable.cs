/*
 * Runs a pay-then-wait repair through two saved fields. repairEnd holds the paid repair's end
 * time, and repaired is set by the final tap. Each tap on the current selection advances one step.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;

namespace Mimenia.SDK.Entities
{
    // A broken building: from UnlockLevel a tap pays RepairPrice and starts RepairTime; the first tap after it ends
    // the repair (OnFinalClick). IsRepairing holds from the payment until that tap.
    public class EntityRepairable : EntityBase
    {
        public int UnlockLevel = 1;
        public ItemLight[] RepairPrice = new ItemLight[0];
        public int RepairTime = 60;

        private bool repaired;
        private long repairEnd;

        public event Action OnFinalClick;

        /// <summary>
        /// True as soon as the time is up, even before the final tap sets repaired.
        /// </summary>
        public bool IsRepaired => repaired || (repairEnd > 0 && Clocks.time >= repairEnd);
        public bool IsRepairing => !repaired && repairEnd > 0;

        public int GetUnlockLevel() => UnlockLevel;

        protected override void Init()
        {
            base.Init();
            GetData<ComponentMapObjectData>().OnSelectFirst += OnTap;
        }

        private bool OnTap(bool _isCurrent)
        {
            if (repaired || !_isCurrent) return false;
            // Below the level, only UnlockLevel is shown. With no timer, the price is charged and
            // the timer is set only in Payment's success callback. While waiting, the remaining
            // time shows. Example: RepairTime 60 paid at 1000 gives repairEnd 1060, and a tap at
            // 1030 shows 30.
            if (Player.level < UnlockLevel) SoaringText.instance.Init(UnlockLevel, 1f);
            else if (repairEnd <= 0)
                Payment.Pay(new List<Item>(ItemLight.AsItems(RepairPrice)), () => repairEnd = Clocks.time + RepairTime, null, ViewGameObject, "repair");
            else if (!IsRepaired) SoaringText.instance.Init(Clocks.SecToTime(repairEnd - Clocks.time));
            else
            {
                repaired = true;
                repairEnd = 0;
                OnFinalClick.Execute();
            }
            // Every tap reaching here counts as handled, even one that only shows text.
            return true;
        }

        public override JsonObject Serialize()
        {
            var res = base.Serialize();
            res["rp"] = repaired;
            res["re"] = repairEnd;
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
