/*
 * Manages a unit's weapon and wing holders and attaches them, and a mounted rider, to bones of the
 * loaded model. The first InitializeWeapon or InitializeWing call creates a holder. If the model
 * already exists it is attached at once; otherwise the OnUnitModelLoaded message attaches it
 * later. Later calls reuse the holder, or destroy it when given null. For mounted units, the rider
 * is seated on the mount's "Dummy_seat" bone from either OnUnitModelLoaded or OnMountModelLoaded,
 * because each attempt returns early until both models exist.
 */
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Model.VO.Common;


namespace Galletor.Hunter.Combat.Entities
{
    public class UnitEquipmentCollection : MonoBehaviour
    {
        #region Methods

        public void InitializeWeapon(EquipmentInfo equipment, Unit unit)
        {
            // An existing holder is updated in place, or destroyed when the equipment is null. It
            // is not reparented here.
            if (Weapon != null)
            {
                if (equipment == null)
                {
                    Destroy(Weapon.gameObject);
                    Weapon = null;
                }
                else
                {
                    Weapon.InitializeWeapon(equipment);
                }


                return;
            }

            // createEquipment has already called InitializeWeapon with the same info, so this
            // second call returns at once through UnitEquipment's same-info check.
            Weapon = createEquipment("Weapon", equipment);
            Weapon.InitializeWeapon(equipment);

            // mUnit is set here, in InitializeWing, or lazily through GetComponent in the message
            // handlers.
            mUnit = unit;
            // If the model is already loaded, the holders are attached now. If not, the model
            // loader's OnUnitModelLoaded message attaches them later.
            if (mUnit.Model.Root != null)
                OnUnitModelLoaded();
        }

        public void InitializeWing(ArtifactVO artifact, Unit unit)
        {
            if (Wing != null)
            {
                if (artifact == null)
                {
                    Destroy(Wing.gameObject);
                    Wing = null;
                }
                else
                {
                    Wing.Initialize(artifact);
                }


                return;
            }

            // As with the weapon, the Initialize call inside createEquipment makes this one a
            // no-op.
            Wing = createEquipment("Wing", artifact);
            Wing.Initialize(artifact);

            mUnit = unit;
            if (mUnit.Model.Root != null)
                OnUnitModelLoaded();
        }

        /// <summary>
        /// Runs on the model loader's message and from both initializers. It tries the longer bone
        /// paths first and falls back to the ones without "Bip01 Spine2".
        /// </summary>
        protected void OnUnitModelLoaded()
        {
            if (mUnit == null)
                mUnit = GetComponent<Unit>();

            var model = mUnit.Model.Root.transform;
            var dummyWeapon = model.Find(Dummy_weapon);
            if (dummyWeapon == null)
                dummyWeapon = model.Find(Dummy_weapon2);
            var dummyWings = model.Find(DUMMY_WING);
            if (dummyWings == null)
                dummyWings = model.Find(DUMMY_WING2);

            // setupDummy does nothing when either the bone or the holder is missing, so a model
            // without the bone shows no weapon or wing.
            setupDummy(dummyWeapon, Weapon);
            setupDummy(dummyWings, Wing);
            // A mounted unit's model is seated on the mount. Any other unit's model, which was
            // created with no parent, is parented here with its local values kept.
            if (mUnit.Properties.mount!=0)
            {
                SetupMountDummy();
            }
            else
                mUnit.Model.Root.transform.SetParent(transform, false);
        }
        protected void OnMountModelLoaded()
        {
            // Sent by MountModel once the mount instance exists. Seating still waits for the rider
            // model if that has not loaded.
            SetupMountDummy();
        }

        /// <summary>
        /// Returns early until the mount, its seat bone and the rider model all exist. It also
        /// returns if both the mount and the rider already have parents, so a second successful
        /// call does not halve the scale or apply the offset again.
        /// </summary>
        protected  void SetupMountDummy()
        {
            if (mUnit == null)
                mUnit = GetComponent<Unit>();

            var mount = mUnit.Mount.Root;
            if (mount == null) return;
            var mountModel = mUnit.Mount.Root.transform;
            var seatDummy = FindSeatDummy(mountModel);
            if (seatDummy == null)
            {
                return;
            }
            if (mUnit.Model.Root == null)
            {
                MLogger.Log("人物模型未加载完成，跳出");
                return;
            }
            if(mount.transform.parent != null && mUnit.Model.Root.transform.parent != null)
            {
                MLogger.Log("坐骑人物已挂载，跳出");
                return;
            }
            // The rider's scale is halved and it is moved down by 1 before parenting. With
            // worldPositionStays false, those local values are kept under the seat bone. The mount
            // itself is set to scale 2.
            mUnit.Model.Root.transform.localScale = mUnit.Model.Root.transform.localScale/2;
            mUnit.Model.Root.transform.localPosition = mUnit.Model.Root.transform.localPosition+ new Vector3(0, -1, 0);
            mUnit.Mount.Root.transform.localScale = new Vector3(2, 2, 2);

              mUnit.Model.Root.transform.SetParent(seatDummy, false);
              // Turns the seated rider 90 degrees about the downward axis, then makes sure the
              // mount is active.
              mUnit.Model.Root.transform.Rotate(Vector3.down, 90);
              mount.gameObject.SetActive(true);



        }
        /// <summary>
        /// Depth-first search of the whole hierarchy, tf included, for a node named "Dummy_seat",
        /// returning null if there is none. Children are visited from the last index to the first,
        /// so of two matching siblings the later one is found.
        /// </summary>
        private Transform FindSeatDummy(Transform tf)
        {
            //循环遍历所有子节点
            if (tf.name == "Dummy_seat")
            {
                return tf;
            }
            int count = tf.childCount;
            while ( count-->0 )
            {
                Transform child = FindSeatDummy(tf.GetChild(count));
                if(child == null)
                {
                    continue;
                }
                return child;
            }
            return null;
        }

        /// <summary>
        /// Both overloads build the same empty holder under this object, with identity rotation and
        /// unit scale. They differ only in which initializer they call.
        /// </summary>
        private UnitEquipment createEquipment(string rootName, EquipmentInfo equipment)
        {
            var root = new GameObject(rootName);
            var e = root.AddComponent<UnitEquipment>();

            root.transform.SetParent(transform, false);
            root.transform.localRotation = Quaternion.identity;
            root.transform.localScale = Vector3.one;

            e.InitializeWeapon(equipment);
            return e;
        }

        private UnitEquipment createEquipment(string rootName, ArtifactVO artifact)
        {
            var root = new GameObject(rootName);
            var e = root.AddComponent<UnitEquipment>();

            root.transform.SetParent(transform, false);
            root.transform.localRotation = Quaternion.identity;
            root.transform.localScale = Vector3.one;

            e.Initialize(artifact);
            return e;
        }



        #endregion

        #region Properties

        public UnitEquipment Weapon
        {
            get;
            private set;
        }

        public UnitEquipment Wing
        {
            get;
            private set;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Parents the holder to the bone, keeping its local pose, and activates it.
        /// </summary>
        private static void setupDummy(Transform dummy, MonoBehaviour entity)
        {
            if (dummy == null)
                return;

            if (entity == null)
                return;

            entity.transform.SetParent(dummy, false);
            entity.gameObject.SetActive(true);            
        }

        #endregion

        #region Fields

        private Unit mUnit; 

        #endregion



        /// <summary>
        /// Bone paths relative to the model root, resolved with Transform.Find.
        /// </summary>
        private const string Dummy_weapon = "Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/Bone_Sword";
        private const string Dummy_weapon2 = "Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/Bone_Sword";
        private const string DUMMY_WING = "Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bone_Chibang";
        private const string DUMMY_WING2 = "Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bone_Chibang";
    }
}
