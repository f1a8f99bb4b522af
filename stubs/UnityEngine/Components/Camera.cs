// Stand-in for the Unity engine (UnityEngine.Camera, Ray): nothing is rendered; a perspective camera on its
// transform, mapping points between the world and the screen (Screen's size) with plain math.
namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction { get; set; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        private float TanHalfFov
        {
            get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        private static float Aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>Screen pixels (origin at the bottom left), z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var z = Mathf.Approximately(local.z, 0f) ? 0.0001f : local.z;
            var x = local.x / (z * TanHalfFov * Aspect);
            var y = local.y / (z * TanHalfFov);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
        }

        /// <summary>The ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            var x = (position.x / Screen.width * 2f - 1f) * TanHalfFov * Aspect;
            var y = (position.y / Screen.height * 2f - 1f) * TanHalfFov;
            var direction = transform.rotation * new Vector3(x, y, 1f);
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }
    }
}
