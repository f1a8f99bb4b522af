/*
 * A buff collection whose container object is named "Buffs" instead of "Items".
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
    public class UnitBuffCollection : ComponentCollection<UnitBuff>
    {
        #region Methods

		
        /// <summary>
        /// Creates a "Buff" GameObject with the requested buff type and sets a 3-second Duration.
        /// It then files the buff under the container through the base Add, which raises Changed.
        /// </summary>
        public T Add<T>(int buffId) where T : UnitBuff
        {
            var go = new GameObject("Buff");
            var buff = go.AddComponent<T>();
            buff.Duration = 3f;

            Add(buff);

            return buff;
        }

        #endregion

        #region Properties

        protected override string Name
        {
            get
            {
                return "Buffs";
            }
        }

        #endregion

    }
}
