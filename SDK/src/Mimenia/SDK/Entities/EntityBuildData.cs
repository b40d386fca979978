using System;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A shop pack of an entity: from player level `level` the player may own up to maxSelfCount of
    /// it (0 = no limit).
    /// </summary>
    [Serializable]
    public class EntityBuildData
    {
        public int level = 1;
        public int maxSelfCount;
    }
}
