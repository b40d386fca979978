using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// A tutorial: its stages run from Begin. The stage reached is kept in the player save under
    /// SavegameKey, so a tutorial left unfinished goes on from that stage at the next Begin.
    /// </summary>
    public class Tutorial : TutorialStageController
    {
        [SerializeField] private string savegameKey = string.Empty;

        /// <summary>The save key; the asset name when none is set.</summary>
        public string SavegameKey
        {
            get { return string.IsNullOrEmpty(savegameKey) ? name : savegameKey; }
        }

        public void Begin()
        {
            if (IsRunning) return;
            Run(Tutorials.BeginRun(this));
        }

        protected override void OnStageBegin(int _index)
        {
            Tutorials.SaveStage(this, _index);
        }

        protected override void OnFinished(bool _completed)
        {
            Tutorials.EndRun(this);
        }
    }
}
