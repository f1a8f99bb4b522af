/*
 * Shows one of three 3D displays (a role, an artifact or a godhead) under this object's transform,
 * each built on first use from a prefab loaded from Resources. Each Show method switches off the
 * transform's other children before showing its own display, so only one display is normally
 * visible at a time. Each display remembers the owner object that last showed it, and the matching
 * hide or destroy call does nothing unless the caller passes that same owner. The role display is
 * only deactivated on hide and reused, while the artifact and godhead displays are destroyed and
 * rebuilt on the next show.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter
{
    public class UI3DCamera : MonoBehaviour
    {
        private RoleParent _roleParent;
        /// <summary>
        /// Set by the latest ShowRole, so the last caller wins and an earlier owner's HideRole
        /// becomes a no-op.
        /// </summary>
        private UnityEngine.Object _RoleOwner;
        private RoleParent RoleParent
        {
            get
            {
                // Instantiates the prefab under this transform on first access and caches it, so
                // later reads return the same instance.
                return this._roleParent ?? (this._roleParent = DisplayUtils.CreateUiToParent("GUI/Attribute/RoleParent", this.transform).GetComponent<RoleParent>());
            }
        }

        public RoleParent ShowRole(int sex, UnityEngine.Object owner, int eternal = -1,
            int likewise = -1, int weaponId = 0, bool inactiveOther = true, bool tween = false, bool showEffect = false)
        {
            // Passing the role parent as the exception makes ActiveAllChild switch it on and every
            // other child (artifact, godhead) off; before it exists, all children are switched
            // off.
            if (this._roleParent)
            {
                DisplayUtils.ActiveAllChild(this.transform, false, new[] {this._roleParent.transform});
            }
            else
            {
                DisplayUtils.ActiveAllChild(this.transform, false);
            }
			this._RoleOwner = owner;

			// Reading the property here creates the role parent on the first call, which the
			// direct field use on the next two lines depends on.
			this.RoleParent.ShowRole(sex,eternal,likewise,weaponId,inactiveOther,tween,showEffect);
            this._roleParent.gameObject.SetActive(true);
            return this._roleParent;
        }

        public void SetLightColor(Color color)
        {
            if (this._roleParent)
            {
				// Guarded by the field, so a colour change before the first ShowRole is dropped
				// rather than creating the role parent.
				this.RoleParent.ChangeLightColor(color);
            }
        }

        public void DestoryCallback()
        {
            if (this._roleParent)
            {
                this._roleParent.DestoryCallback();
            }
        }

        public void HideRole(UnityEngine.Object owner)
        {
            // Only a reference match with the recorded owner hides; the role parent is
            // deactivated, not destroyed, so the next ShowRole reuses it.
            if (this._roleParent && owner==this._RoleOwner)
            {
                this._roleParent.gameObject.SetActive(false);
                this._RoleOwner = null;
            }
        }

        private ArtifactParent _artifactParent;
        private UnityEngine.Object _artifactOwner;
        /// <summary>
        /// Key of the last artifact shown, used to skip rebuilding an identical display.
        /// </summary>
        private String _lastArtifactShow;
        private ArtifactParent ArtifactParent
        {
            get
            {
                return this._artifactParent ?? (this._artifactParent = DisplayUtils.CreateUiToParent("GUI/Attribute/ArtifactParent", this.transform).GetComponent<ArtifactParent>());
            }
        }

        public ArtifactParent ShowArtifact(string wname, Vector3 position, Quaternion rotation, UnityEngine.Object owner, int moveTo)
        {
            // Only the name, position and rotation form the key, so a repeat call that differs
            // only in owner or moveTo returns early and keeps the earlier owner.
            var showKey = wname + position + rotation;
            if (this._artifactParent != null && this._artifactParent.gameObject.activeInHierarchy && this._lastArtifactShow == showKey)
            {
                return this._artifactParent;
            }
            this._artifactOwner = owner;
            // Unlike ShowRole there is no exception, so the role parent is switched off too before
            // the artifact parent is created or reused.
            DisplayUtils.ActiveAllChild(this.transform, false);
            this.ArtifactParent.ShowArtifact(wname, position, rotation, moveTo);
            this._artifactParent.gameObject.SetActive(true);
            this._lastArtifactShow = showKey;
            return this._artifactParent;
        }

        public void DestoryArtifact(UnityEngine.Object owner)
        {
            if (this._artifactParent != null&& owner==this._artifactOwner)
            {
                Destroy(this._artifactParent.gameObject);
                // After this the property creates a fresh instance, and the early return in
                // ShowArtifact cannot trigger because the field is null.
                this._artifactOwner = this._artifactParent = null;
            }
        }

        private GodHeadParent _godheadParent;
        private UnityEngine.Object _GodheadOwner;
        private String _lastGodheadShow;
        private GodHeadParent GodheadParent
        {
            get
            {
                return this._godheadParent ?? (this._godheadParent = DisplayUtils.CreateUiToParent("GUI/Attribute/GodHeadParent", this.transform).GetComponent<GodHeadParent>());
            }
        }

        public GodHeadParent ShowGodhead(string wname, Vector3 position, Quaternion rotation, float scale, UnityEngine.Object owner, int moveTo)
        {
            // Scale, owner and moveTo are not part of the key, so a call differing only in them
            // returns the current display unchanged.
            var showKey = wname + position + rotation;
            if (this._godheadParent != null && this._godheadParent.gameObject.activeInHierarchy && this._lastGodheadShow == showKey)
            {
                return this._godheadParent;
            }
            this._GodheadOwner = owner;
            DisplayUtils.ActiveAllChild(this.transform, false);
            this.GodheadParent.ShowGodhead(wname, position, rotation, scale, moveTo);
            this._godheadParent.gameObject.SetActive(true);
            this._lastGodheadShow = showKey;
            return this._godheadParent;
        }

        public void HideGodHead(UnityEngine.Object owner)
        {
            if (this._godheadParent != null && owner == this._GodheadOwner)
            {
                // Destroyed rather than hidden, so the next ShowGodhead instantiates a new
                // GodHeadParent from its prefab.
                Destroy(this._godheadParent.gameObject);
                this._GodheadOwner = this._godheadParent = null;
            }
        }
    }
}
