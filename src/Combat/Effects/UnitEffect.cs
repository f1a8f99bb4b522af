/*
 * Plays and removes visual effect prefabs attached to a unit, and drives two shader parameters,
 * exposure and alpha, on the unit's model materials. Awake caches the sibling Unit. When the model
 * finishes loading, the OnUnitModelLoaded message collects the skinned mesh materials and resets
 * both values to zero. From then on each setter pushes its value to every collected material
 * straight away. Effects are found again for removal by the "(Clone)" suffix Unity appends to
 * instantiated objects' names.
 */
using UnityEngine;
using System.Collections.Generic;
using Galletor.Hunter.Combat.Entities;


namespace Galletor.Hunter.Combat.Effects
{
    public class UnitEffect : MonoBehaviour
    {
        #region Methods

        /// <summary>
        /// Loads "VFX/&lt;effectId&gt;" from Resources and attaches a DestroyByDuration component.
        /// It parents the effect to the unit, keeping local coordinates, and scales it up by 1.2 on
        /// each axis.
        /// </summary>
        public void Play(string effectId)
        {
            var prefab = Resources.Load<GameObject>("VFX/" + effectId);
            var vfx = Instantiate(prefab);
            vfx.AddComponent<DestroyByDuration>();
            vfx.transform.SetParent(mUnit.Transform, false);            
            vfx.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }

        public void Remove(string effectId)
        {
            // Transform.Find with a plain name only looks at direct children and returns the first
            // match, so each call removes one copy of a repeated effect.
            var Child = mUnit.Transform.Find(effectId + "(Clone)");
            if (Child != null)
                Destroy(Child.gameObject);
        }


        #endregion

        #region Protected Methods

        protected void Awake()
        {
            mUnit = GetComponent<Unit>();
        }

        protected void OnUnitModelLoaded()
        {
            var model = mUnit.Model.Root.transform;
            var meshRenderers = model.GetComponentsInChildren<SkinnedMeshRenderer>();

            // main mesh renders
            foreach (var meshRenderer in meshRenderers)
            {
                // Renderer.materials hands back per-renderer material instances, so the later
                // SetFloat calls do not change the shared material assets.
                mMainMaterials.AddRange(meshRenderer.materials);
            }

            // reset
            Fade = 0f;
            Exposure = 0f;
        }

        #endregion

        #region Fields

        public float Exposure
        {
            get
            {
                return mExposure;
            }

            set
            {
                mExposure = value;

                foreach (var m in mMainMaterials)
                    setExposure(m, value);

                foreach (var m in mHintMaterials)
                    setExposure(m, value);
            }
        }
		
        public float Fade
        {
            get
            {
                return mFade;
            }

            set
            {
                mFade = value;

                // Fade is inverted before it is written: Fade 0 gives _Alpha 1 (opaque), and Fade
                // 0.25 gives _Alpha 0.75.
                foreach (var m in mMainMaterials)
                    setAlpha(m, 1f - mFade);

                foreach (var m in mHintMaterials)
                    setAlpha(m, 1f - mFade);
            }
        }

        private Unit mUnit;

        private float mExposure;
        private float mFade;

        private readonly List<Material> mMainMaterials = new List<Material>();
        private readonly List<Material> mHintMaterials = new List<Material>();


        #endregion

		private static void setAlpha(Material material, float value)
		{
			material.SetFloat("_Alpha", value);
		}
		
		private static void setExposure(Material material, float value)
		{
			material.SetFloat("_Exposure", value);
		}
				
    }
}
