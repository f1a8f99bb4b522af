/*
 * Shows one of two role models in front of this camera and reports clicks on them. ShowMan and
 * ShowWoman hide the other model and create their own on first use under the RoleParent child that
 * Awake looks up, so Awake must run first. Update latches mouse-button releases, and FixedUpdate
 * consumes the latch to raycast from this object's Camera. A hit on an object named like either
 * model runs the callback given to SetUserClick.
 */
using System;

using UnityEngine;

using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Attribute
{
    using System;

    using UnityEngine;

    using Galletor.Hunter.Util;

    public class RoleCamera : MonoBehaviour
    {
        private GameObject _man;
        private GameObject _woman;
        private Transform _roleParentTf;

        private Action callback;

        /// <summary>
        /// GetMouseButtonUp is true only in the frame of release, and a FixedUpdate step need not
        /// fall in that frame, so Update stores it here until the next FixedUpdate.
        /// </summary>
        private bool _mouseUp;

        private const string _manPath = "Models/Units/man/man";
        private string _womanPath = "Models/Units/man/woman";

        public void ShowMan()
        {
            if (_woman != null)
            {
                _woman.SetActive(false);
            }

            if (_man == null)
            {
                _man = InitRole(_manPath);
            }

            _man.SetActive(true);
        }

        public void ShowWoman()
        {
            if (_man != null)
            {
                _man.SetActive(false);
            }
            if (_woman == null)
            {
                _woman = InitRole(_womanPath);
            }

            _woman.SetActive(true);
        }
        public void SetUserClick(Action ShowUserInfo)
        {
            this.callback = ShowUserInfo;
        }

        void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                _mouseUp = true;
            }
        }

        void FixedUpdate()
        {
            if (_mouseUp)
            {
                _mouseUp = false;
                var ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    Debug.LogError("hit.transform.gameObject.name: " + hit.transform.gameObject.name);

                    // Models are matched by name; the null checks let a click count when only one
                    // of them has been created.
                    if ((_man != null && hit.transform.gameObject.name == _man.name) || (_woman != null && hit.transform.gameObject.name == _woman.name))
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                }
            }
        }

        private GameObject InitRole(string path)
        {
            var role = DisplayUtils.CreateUiToParent(path, _roleParentTf);
            // The capsule lets the raycast and RoleRotate's mouse events hit the model.
            var collider = role.AddComponent<CapsuleCollider>();
            collider.center = new Vector3(0, 1.9f, 0);
            collider.radius = 1.38f;
            collider.height = 4.44f;

            role.AddComponent<RoleRotate>();

            DisplayUtils.SetGameObjectLayer(role, 9);
            return role;
        }

        private void Awake()
        {
            _roleParentTf = this.transform.Find("RoleParent");
        }
    }
}
