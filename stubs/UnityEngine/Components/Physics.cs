// Stand-in for the Unity engine (UnityEngine.Physics, RaycastHit): no physics world is built, so a ray hits nothing.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
