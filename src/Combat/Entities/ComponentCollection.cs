/*
 * Keeps a list of child components under one named container object and reports each add and
 * remove through the Changed event. Awake must run before Add, because it creates both the list
 * and the container. The container is named "Items" unless a subclass overrides Name. Remove
 * raises Changed before destroying the item's GameObject, so handlers can still read the item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Combat.Events;


namespace Galletor.Hunter.Combat.Entities
{
    public class ComponentCollection<T> : MonoBehaviour where T : UnityEngine.Component
    {

        #region Methods

        public void Add(T item)
        {
            // Passing false for worldPositionStays keeps the item's local position, rotation and
            // scale as it is moved under the container.
            item.transform.SetParent(mRoot, false);
            Items.Add(item);

            raiseChanged(item, CollectionChangeMethod.Add);
        }

        public void Clear()
        {
            // Removes from the front until the list is empty, so every item raises its own Remove
            // event and is destroyed.
            while (Items.Count > 0)
            {
                Remove(Items[0]);
            }
        }

        public void Remove(T item)
        {
            // Items that are not in the list are ignored: no event is raised and nothing is
            // destroyed.
            if (!Items.Remove(item))
                return;

            raiseChanged(item, CollectionChangeMethod.Remove);

            Destroy(item.gameObject);
        }

        protected virtual void Awake()
        {
            Items = new List<T>();

            mRoot = new GameObject(Name).transform;
            mRoot.SetParent(transform, false);
        }

        #endregion

        #region Events

        public event EventHandler<CollectionChangeEventArgs> Changed;

        #endregion

        #region Event Raisers

        private void raiseChanged(T item, CollectionChangeMethod method)
        {
            if (Changed == null)
                return;

            Changed(this, new CollectionChangeEventArgs
            {
                Item = item,
                Method = method
            });
        }

        #endregion

        #region Properties

        public List<T> Items
        {
            get;
            private set;
        }

        protected virtual string Name
        {
            get
            {
                return "Items";
            }
        }

        #endregion

        #region Fields

        private Transform mRoot;

        #endregion

    }
}
