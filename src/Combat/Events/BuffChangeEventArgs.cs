/*
 * Event payload carrying the buffs added and the buffs removed in one change.
 */
using System;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.Events
{
    public class BuffChangeEventArgs : EventArgs
    {
        public UnitBuff[] Add { get; set; }
        public UnitBuff[] Remove { get; set; }
    }
}
