/*
 * Abstract SceneBase subclass whose constructor and Awake only forward to the base class.
 */
using UnityEngine;

namespace Galletor.Hunter.View
{
	public abstract class BasicScene : SceneBase
	{
		protected BasicScene() : base()
		{
		}
        // Use this for initialization
        protected override void Awake()
        {
            base.Awake();
        }
    }
}
