/*
 * Lets the player spin a role model by dragging and treats a short press as a click. OnMouseDown
 * sets _roate and checks it again 0.1 later through M6Main; if OnMouseUp has cleared it by then,
 * the parent's RoleParent gets InvokeCallback. While the button is held, FixedUpdate turns the
 * model around Y.
 */
using System;

using UnityEngine;

namespace Galletor.Hunter.View.Attribute
{
    using System;

    using UnityEngine;

    public class RoleRotate : MonoBehaviour
    {
        private Transform _cachedTransform;
        private bool _roate;
        private const float RoatedSpeed = -600;

        void Start()
        {
            _cachedTransform = this.transform;
        }

        void FixedUpdate()
        {
            if (!Input.GetMouseButton(0))
            {
                return;
            }

            if (_roate)
            {
                // Turn is deltaTime × -600 × mouse X movement, e.g. 0.02 × -600 × 0.1 = -1.2
                // degrees per step.
                _cachedTransform.Rotate(Vector3.up * Time.deltaTime * RoatedSpeed * Input.GetAxis("Mouse X"));
            }
        }

        void OnMouseDown()
        {
            _roate = true;
            M6Main.Instance.DelayExecute(0.1f, () =>
            {
                if (!_roate)
                {
                    if (_cachedTransform.parent.GetComponent<RoleParent>() != null)
                    {
                        _cachedTransform.parent.GetComponent<RoleParent>().InvokeCallback();
                    }
                }
            });
        }

        void OnMouseUp()
        {
            _roate = false;
        }
    }

}
