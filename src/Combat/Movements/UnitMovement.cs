/*
 * Steers a unit toward a point or another entity by turning its forward vector and stepping along
 * it each frame, playing run and stand animations. MoveTo and Follow set DesiredPosition; while
 * Following is set Update re-targets it every frame. Arriving within StopDistance while already
 * facing the target clears DesiredPosition and, for a one-shot follow, the followed entity.
 */
using UnityEngine;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.Movements
{
	public class UnitMovement : MonoBehaviour
	{
        /// <summary>
        /// Null means idle; IsMoving reads it.
        /// </summary>
        public Vector3? DesiredPosition;
        public Entity Following;
        public float StopDistance;

        public float AngularSpeed = 6f;
        public float Speed = 6f;

        private Unit mUnit;
        private bool mIsFollowingOnce;

        public bool IsMoving
        {
            get { return DesiredPosition != null; }
        }

        /// <summary>
        /// A once follow ends at the first arrival; otherwise Update keeps re-setting the target,
        /// so the unit chases again when the entity moves.
        /// </summary>
        public void Follow(Entity entity, bool once)
        {
            Following = entity;
            DesiredPosition = Following.Transform.position;
            mIsFollowingOnce = once;
        }

        public void MoveTo(Vector3 position)
        {
            DesiredPosition = position;
        }

        protected void Awake()
        {
            mUnit = GetComponent<Unit> ();
            if (mUnit.Properties.IsGodHead)
            {
                Speed = 4f;
            }
        }

		protected void Update ()
        {
            if (Following != null)
            {
                //god先放后方
                if (mUnit.Properties.IsGodHead)
                {
                    // God-head units aim 1.5 units off the followed entity on x and z, e.g. a
                    // target at (10,0,4) gives (11.5,0,5.5).
                    DesiredPosition = new Vector3(Following.Transform.position.x + 1.5f, Following.Transform.position.y, Following.Transform.position.z + 1.5f);
                }
                else
                {
                    DesiredPosition = Following.Transform.position;
                }
            }

            if (DesiredPosition == null) { return; }

            var isRotating = performRotation();
            if (isRotating)
            {
                mUnit.Animation.PlayRun();
            }

            // Arrival takes effect only once facing is within 10 degrees; while still turning the
            // run animation continues and the target is kept.
            if ((DesiredPosition.Value - mUnit.Transform.position).magnitude <= StopDistance)
            {
                if (isRotating)
                {
                    mUnit.Animation.PlayRun();
                }
                else
                {
                    DesiredPosition = null;
                    if (mIsFollowingOnce)
                    {
                        Following = null;
                        mUnit.Animation.Stop ();
                    }
                    mUnit.Animation.PlayStand ();
                }
            }
            else
            {
                performToward ();
                mUnit.Animation.PlayRun ();
                mUnit.RefreshHPBarPos();
            }
        }

        /// <summary>
        /// Returns false when forward is within 10 degrees of the target direction; otherwise
        /// blends forward toward it by deltaTime*AngularSpeed, e.g. 6 at 60 fps gives 0.1 per
        /// frame, so turning eases rather than running at a fixed rate.
        /// </summary>
        private bool performRotation()
        {
            var from = mUnit.Transform.forward;
            var to = (DesiredPosition - mUnit.Transform.position).Value;
            var angle = Mathf.Abs(Vector3.Angle(from, to));

            if (angle < 10) { return false; }
            var through = Vector3.Lerp(from, to, Time.deltaTime * AngularSpeed);
            mUnit.Transform.forward = through;

			return true;
        }

        private void performToward()
        {
            // Moves along the unit's own forward, so the path follows the current facing, not a
            // straight line to the target.
            mUnit.Transform.Translate(Vector3.forward * Time.deltaTime * Speed, Space.Self);
        }
    }
}
