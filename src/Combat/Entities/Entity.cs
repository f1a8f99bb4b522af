/*
 * Base class for combat objects that looks up its own GameObject and Transform on first access and
 * returns the cached references afterwards.
 */
using UnityEngine;


namespace Galletor.Hunter.Combat.Entities
{
    public class Entity : MonoBehaviour
    {

        #region Properties

        public GameObject GameObject
        {
            get
            {
                if (mGameObject == null)
                    mGameObject = gameObject;
                return mGameObject;
            }
        }

        public Transform Transform
        {
            get
            {
                // The cache is filled lazily on first access, so the first read does the lookup
                // and later reads reuse the field.
                if (mTransform == null)
                    mTransform = transform;
                return mTransform;
            }
        }

        #endregion

        #region Fields

        private GameObject mGameObject;
        private Transform mTransform;

        #endregion

    }
}
