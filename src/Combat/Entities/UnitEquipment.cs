/*
 * Holds one visual piece of equipment, either a weapon or a wing. Each initializer ignores a
 * repeat of the info it already holds and clears all children of this object. It then loads
 * "VFX/weapon_rank<level>" or "VFX/wing_rank<level>" and places the instance under this object on
 * the same layer.
 */
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;


namespace Galletor.Hunter.Combat.Entities
{
    public class UnitEquipment : MonoBehaviour
    {

		private GameObject mGameObject;

        public EquipmentInfo EquipmentInfo
        {
			get;
			private set;
        }

        public ArtifactVO ArtifactInfo
        {
			get;
			private set;
        }

        public void InitializeWeapon(EquipmentInfo info)
        {
			// Passing the same info as last time leaves the current visual untouched.
			if (info == EquipmentInfo)
				return;
			
			DisplayUtils.DestoryAllChildren(transform);
			
            EquipmentInfo = info;

            // A weapon info without an artifact clears the old visual and shows nothing.
            if (info.ArtifactVO != null)
            { 
				var prefab = Resources.Load<GameObject>("VFX/weapon_rank" + info.ArtifactVO.level);
				mGameObject = Instantiate(prefab);           
                mGameObject.transform.SetParent(transform, false);
				// The weapon is turned 90 degrees about X relative to its holder; wings keep the
				// identity rotation.
				mGameObject.transform.localRotation = Quaternion.Euler(90f, 0, 0);
				mGameObject.transform.localScale = Vector3.one;

                // Copies the holder's layer to the instance and, through the helper, presumably to
                // its children as well.
                DisplayUtils.SetGameObjectLayer(mGameObject, gameObject.layer);
            }
        }

        public void Initialize(ArtifactVO info)
        {
			if (info == ArtifactInfo)
				return;
			
			DisplayUtils.DestoryAllChildren(transform);
			
            ArtifactInfo = info;


            var prefab = Resources.Load<GameObject>("VFX/wing_rank" + info.level);
			mGameObject = Instantiate( prefab );
			mGameObject.transform.SetParent( transform, false );
			mGameObject.transform.localRotation = Quaternion.identity;
			mGameObject.transform.localScale = Vector3.one;

            DisplayUtils.SetGameObjectLayer( mGameObject, gameObject.layer);
        }


    }
}
