// Stand-in for the Unity engine (UnityEngine.Collider, BoxCollider, CapsuleCollider, Bounds): no physics runs;
// colliders keep their shape, and a box gives its world bounds from its transform.
namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }

        public Vector3 size { get; set; }

        public Vector3 extents
        {
            get { return size * 0.5f; }
        }

        public Vector3 min
        {
            get { return center - extents; }
        }

        public Vector3 max
        {
            get { return center + extents; }
        }
    }

    public class Collider : Component
    {
        public virtual Bounds bounds
        {
            // Capsules get this point at the transform, unlike Unity, whose bounds enclose the
            // whole shape.
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                // Unlike Unity, rotation is left out, while Unity's bounds enclose the rotated
                // box.
                var s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;
    }
}
