/*
 * Base for per-player data components: subclasses turn their state into a JsonObject and back,
 * bound to the owning Player through the Player field. Display names are read by reflection from
 * the runtime type's static fields named by the NameShort and NameFull constants.
 */
#region #using directives

using System.Reflection;
using JetBrains.Annotations;
using UnityEngine;

#endregion

namespace Mimenia.SDK
{
    public abstract class PlayerStored : MonoBehaviour, ISerializable<JsonObject>
    {
        public const string NameShort = "NameShort";
        public const string NameFull = "NameFull";
        /// <summary>
        /// Kept out of Unity serialization and the Inspector, so code must assign it.
        /// </summary>
        [System.NonSerialized, HideInInspector]
        public Player Player;

        [CanBeNull]
        public abstract JsonObject Serialize();

        public abstract void Deserialize(
            [CanBeNull]JsonObject _data
        );

        protected PlayerStored()
        {
        }

        public virtual string GetNameShort()
        {
            // FlattenHierarchy also reaches inherited statics, so a subclass that doesn't
            // redeclare NameShort gets this base constant, the string "NameShort".
            return GetType().GetStaticFieldValue<string>(
                NameShort,
                BindingFlags.FlattenHierarchy |
                BindingFlags.Static |
                BindingFlags.Public |
                BindingFlags.NonPublic
            );
        }

        public virtual string GetNameFull()
        {
            return GetType().GetStaticFieldValue<string>(
                NameFull,
                BindingFlags.FlattenHierarchy |
                BindingFlags.Static |
                BindingFlags.Public |
                BindingFlags.NonPublic
            );
        }

        public virtual bool CanSave()
        {
            // ReferenceEquals skips Unity's overloaded equality; if both are null this still
            // returns true.
            return ReferenceEquals(Player.Active, Player);
        }

        public virtual void OnActivated()
        {
        }

        public virtual void OnDeactivated()
        {
        }

        public virtual void BeforeDeserialize()
        {
        }
    }
}
