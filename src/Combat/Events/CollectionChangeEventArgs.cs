/*
 * Event payload naming the changed item and the kind of change.
 */
using System;

namespace Galletor.Hunter.Combat.Events
{
    public class CollectionChangeEventArgs : EventArgs
    {
        public Object Item { get; set; }

        public CollectionChangeMethod Method { get; set; }
    }
}
