/*
 * Instantiates a unit's model prefab from Resources, either spread over several frames or all at
 * once, and stores it as Root. It then broadcasts OnUnitModelLoaded to the other components on the
 * same GameObject so they can attach weapons, wings, mounts or material effects. The async Load
 * must run as a coroutine, and Root stays null until the asset arrives. If the prefab is missing,
 * it logs a warning and never sends the message. The model is created at the world origin with no
 * parent.
 */
using System.Collections;
using UnityEngine;


namespace Galletor.Hunter.Combat.Effects
{
    public class UnitModel : MonoBehaviour
    {

        #region Methods
        /// <summary>
        /// 异步生成模型
        /// </summary>
        public IEnumerator Load( string id, bool needHalfAlf,Color color )
        {
			ResId = id;
            
            // The id names both the folder and the prefab: id "abc" gives "Models/Units/abc/abc".
            var path = string.Format("Models/Units/{0}/{0}", id);
            var request = Resources.LoadAsync<GameObject>( path );
            while( !request.isDone )
                yield return null;

            var prefab = request.asset as GameObject;
            if( prefab == null )
            {
                Debug.LogWarning( "Load unit model failed -> " + path );
                yield break;
            }

            var modelObj = Instantiate( prefab, Vector3.zero, Quaternion.identity ) as GameObject;
            modelObj.name = "Model";


            Root = modelObj;
            // Receivers of the message run before SetColor below, so anything they read from the
            // materials is still untinted.
            SendMessage( "OnUnitModelLoaded", SendMessageOptions.DontRequireReceiver );
            if (needHalfAlf)
            {

            } 
            // Only models with a direct child named "warrior" get the _FluidColor tint. Their
            // other renderers are left alone.
            if (Root.transform.Find("warrior") != null)
            {
                SetColor(color);
            }
        }

        private void SetColor( Color color )
        {
            var materialList = Root.transform.Find("warrior").GetComponent<SkinnedMeshRenderer>().materials;
            foreach (Material material in materialList)
            {
                material.SetColor("_FluidColor", color);
            }
        }
        /// <summary>
        /// 同步生成模型
        /// </summary>
        public void LoadSync( string id )
		{
			ResId = id;
			
            var path = string.Format("Models/Units/{0}/{0}", id);
			var prefab = Resources.Load<GameObject>(path);

            var modelObj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            modelObj.name = "Model";

            Root = modelObj;
            SendMessage("OnUnitModelLoaded", SendMessageOptions.DontRequireReceiver);

			
		}

		#endregion

		#region Properties

        public string ResId
        {
			get;
			private set;
        }

        public GameObject Root
        {
            get;
            private set;
        }

        #endregion

    }
}
